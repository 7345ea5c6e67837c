/*
 * Maps a metric to the gap between actual and forecast or scheduled values in a statistics row.
 * Each group has a ratio case, which calls DivideSafe on the actual value with the planned one as
 * argument, and a Var case that subtracts them. Money differences and sales-based averages pass
 * through the virtual GetValue hook, which DD2DeltaReflector_07_00 overrides for currency
 * conversion; ratios, hours and counts do not. Unhandled metrics fall through to
 * DD1DeltaReflector_05_30.
 */
using System;

using Core.Extensions;
using RealTime.DB.Models;
using RealTime.Enums;

namespace RealTime.Infrastructure.Metrics
{
    public class DD2DeltaReflector : DD1DeltaReflector_05_30
    {

        public override decimal? Reflect(StatisticDBModel dbStatistics, MetricType metric)
        {
            if (dbStatistics == null)
                throw new ArgumentNullException("dbStatistics");

            switch (metric)
            {
                case MetricType.Sales:
                case MetricType.ForecastedSales:
                    return dbStatistics.Sales.DivideSafe(dbStatistics.ForecastedSales);
                case MetricType.VarSales:
                    // The difference is taken before conversion: Sales 1200 and ForecastedSales
                    // 1000 give 200, which GetValue then converts if an override does so.
                    return (decimal)GetValue(dbStatistics, dbStatistics.Sales - dbStatistics.ForecastedSales);

                case MetricType.Checks:
                case MetricType.ForecastedChecks:
                    return dbStatistics.Checks.DivideSafe(dbStatistics.ForecastedChecks);
                case MetricType.VarChecks:
                    // Counts are returned as raw differences without GetValue: Checks 90 and
                    // ForecastedChecks 100 give -10.
                    return dbStatistics.Checks - dbStatistics.ForecastedChecks;

                case MetricType.Guests:
                case MetricType.ForecastedGuests:
                    return dbStatistics.Guests.DivideSafe(dbStatistics.ForecastedGuests);
                case MetricType.VarGuests:
                    return dbStatistics.Guests - dbStatistics.ForecastedGuests;

                case MetricType.ActLab:
                case MetricType.SchLab:
                    return dbStatistics.ActLab.DivideSafe(dbStatistics.SchLab);
                case MetricType.VarLab:
                    return (decimal)GetValue(dbStatistics, dbStatistics.ActLab - dbStatistics.SchLab);

                case MetricType.FohActLab:
                case MetricType.FohSchLab:
                    // This and the other Foh, Boh and hour ratios use the DivideSafe overload with
                    // a second argument of 0.001; the Sales, Checks, Guests and ActLab ratios use
                    // the one-argument form.
                    return dbStatistics.FohActLab.DivideSafe(dbStatistics.FohSchLab, 0.001);
                case MetricType.VarFohLab:
                    return (decimal)GetValue(dbStatistics, dbStatistics.FohActLab - dbStatistics.FohSchLab);

                case MetricType.BohActLab:
                case MetricType.BohSchLab:
                    return dbStatistics.BohActLab.DivideSafe(dbStatistics.BohSchLab, 0.001);
                case MetricType.VarBohLab:
                    return (decimal)GetValue(dbStatistics, dbStatistics.BohActLab - dbStatistics.BohSchLab);

                case MetricType.ActHrs:
                case MetricType.SchHrs:
                    return dbStatistics.ActHrs.DivideSafe(dbStatistics.SchHrs, 0.001);
                case MetricType.VarHrs:
                    // Hour variances skip GetValue, so currency conversion never changes them; if
                    // the hours are doubles, the decimal cast throws OverflowException on NaN or
                    // infinity.
                    return (decimal)(dbStatistics.ActHrs - dbStatistics.SchHrs);

                case MetricType.FohActHrs:
                case MetricType.FohSchHrs:
                    return dbStatistics.FohActHrs.DivideSafe(dbStatistics.FohSchHrs, 0.001);
                case MetricType.VarFohHrs:
                    return (decimal)(dbStatistics.FohActHrs - dbStatistics.FohSchHrs);

                case MetricType.BohActHrs:
                case MetricType.BohSchHrs:
                    return dbStatistics.BohActHrs.DivideSafe(dbStatistics.BohSchHrs, 0.001);
                case MetricType.VarBohHrs:
                    return (decimal)(dbStatistics.BohActHrs - dbStatistics.BohSchHrs);

                case MetricType.ActLaborPercent:
                    // Neither operand goes through GetValue, so this ratio is the same with or
                    // without the conversion override.
                    return dbStatistics.ActLab.DivideSafe(dbStatistics.Sales);
                case MetricType.ActFohPercent:
                    return dbStatistics.FohActLab.DivideSafe((double)dbStatistics.Sales, 0.001);
                case MetricType.ActBohPercent:
                    return dbStatistics.BohActLab.DivideSafe((double)dbStatistics.Sales, 0.001);

                case MetricType.SalesPer:
                    // Sales is cast to double so the double GetValue overload converts it; the
                    // hours divisor is not converted.
                    return GetValue(dbStatistics, (double)dbStatistics.Sales).DivideSafe(dbStatistics.ActHrs, 0.001);

                case MetricType.CumulativeEarnedHrs:
                    // The cumulative earned-hour metrics read the row's earned-hour fields one to
                    // one and skip GetValue.
                    return (decimal)dbStatistics.EarnedHrs;
				case MetricType.CumulativeFohEarnedHrs:
                    return (decimal)dbStatistics.FohEarnedHrs;
				case MetricType.CumulativeBohEarnedHrs:
                    return (decimal)dbStatistics.BohEarnedHrs;
				case MetricType.CumulativeVarEarnedHrs:
                    return (decimal)dbStatistics.VarEarnedHrs;
                case MetricType.CumulativeVarFohEarnedHrs:
                    return (decimal)dbStatistics.VarFohEarnedHrs;
                case MetricType.CumulativeVarBohEarnedHrs:
                    return (decimal)dbStatistics.VarBohEarnedHrs;
                    
                case MetricType.PercentVarianceSales:
                    return dbStatistics.Sales.DivideSafe(dbStatistics.ForecastedSales);

                case MetricType.CheckAverage:
                    // Converted sales over checks; PerPersonAverage below does the same over
                    // guests.
                    return GetValue(dbStatistics, dbStatistics.Sales).DivideSafe(dbStatistics.Checks);

                case MetricType.PercentVarianceGuests:
                    return dbStatistics.Guests.DivideSafe(dbStatistics.ForecastedGuests);

                case MetricType.EmployeesClocked:
                    return (decimal?)dbStatistics.MgmtNumber;

                case MetricType.PerPersonAverage:
                    return GetValue(dbStatistics, dbStatistics.Sales).DivideSafe(dbStatistics.Guests);

                default:
                    return base.Reflect(dbStatistics, metric);
            }
        }
    }
}
