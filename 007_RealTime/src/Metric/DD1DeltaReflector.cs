/*
 * Turns one statistics record into a delta value for the requested metric by comparing current
 * actual figures with their forecast or scheduled counterparts. Most metrics yield a ratio of
 * actual to forecast through DivideSafe, and the Var metrics yield a plain difference. The Number
 * metrics compare a headcount with scheduled hours times four. Reflect is virtual, so a derived
 * reflector can replace single cases, and metrics not listed fall to zero rather than null.
 */
using RealTime.DB.Models;
using RealTime.Enums;
using System;

using Core.Extensions;

namespace RealTime.Infrastructure.Metrics
{
    /// <summary>
    /// Converts orientation DeltaModel datamodel to Labor Delta quantity reflector model depends on metricType parameter.
    /// </summary>
    public class DD1DeltaReflector : IQuantityReflector<StatisticDBModel>
    {
        public virtual decimal? Reflect(StatisticDBModel dbStatistics, MetricType metric)
        {
            // A null record is rejected up front, since every case reads its fields.
            if (dbStatistics == null)
            {
                throw new ArgumentNullException(nameof(dbStatistics));
            }

            switch (metric)
            {
                // The actual metric and its forecast twin map to the same ratio, so for sales of
                // 1100 against a forecast of 1000 both return 1.1.
                case MetricType.Sales:
                    return (decimal?)dbStatistics.Sales.DivideSafe(dbStatistics.ForecastedSales);
                case MetricType.ForecastedSales:
                    return (decimal?)dbStatistics.Sales.DivideSafe(dbStatistics.ForecastedSales);
                case MetricType.VarSales:
                    // The Var cases subtract instead of dividing: the same inputs give 100.
                    return (decimal?)(dbStatistics.Sales - dbStatistics.ForecastedSales);
                case MetricType.Checks:
                    return (decimal?)(dbStatistics.Checks.DivideSafe(dbStatistics.ForecastedChecks));
                case MetricType.ForecastedChecks:
                    return (decimal?)(dbStatistics.Checks.DivideSafe(dbStatistics.ForecastedChecks));
                case MetricType.VarChecks:
                    return dbStatistics.Checks - dbStatistics.ForecastedChecks;
                case MetricType.Guests:
                    return (decimal?)dbStatistics.Guests.DivideSafe(dbStatistics.ForecastedGuests);
                case MetricType.ForecastedGuests:
                    return (decimal?)dbStatistics.Guests.DivideSafe(dbStatistics.ForecastedGuests);
                case MetricType.VarGuests:
                    return dbStatistics.Guests - dbStatistics.ForecastedGuests;
                case MetricType.ActLab:
                    return (decimal?)dbStatistics.ActLab.DivideSafe(dbStatistics.SchLab);
                case MetricType.SchLab:
                    return (decimal?)dbStatistics.ActLab.DivideSafe(dbStatistics.SchLab);
                case MetricType.VarLab:
                    return dbStatistics.ActLab - dbStatistics.SchLab;
                case MetricType.FohActLab:
                    return (decimal?)dbStatistics.FohActLab.DivideSafe(dbStatistics.FohSchLab);
                case MetricType.FohSchLab:
                    return (decimal?)dbStatistics.FohActLab.DivideSafe(dbStatistics.FohSchLab);
                case MetricType.VarFohLab:
                    // The decimal(double) constructor throws OverflowException for NaN, infinity
                    // or values outside the decimal range, so the difference must stay finite and
                    // in range.
                    return new decimal(dbStatistics.FohActLab - dbStatistics.FohSchLab);
                case MetricType.BohActLab:
                    return (decimal?)dbStatistics.BohActLab.DivideSafe(dbStatistics.BohSchLab);
                case MetricType.BohSchLab:
                    return (decimal?)dbStatistics.BohActLab.DivideSafe(dbStatistics.BohSchLab);
                case MetricType.VarBohLab:
                    return new decimal(dbStatistics.BohActLab - dbStatistics.BohSchLab);
                case MetricType.ActHrs:
                    return (decimal?)dbStatistics.ActHrs.DivideSafe(dbStatistics.SchHrs);
                case MetricType.SchHrs:
                    return (decimal?)dbStatistics.ActHrs.DivideSafe(dbStatistics.SchHrs);
                case MetricType.VarHrs:
                    return new decimal(dbStatistics.ActHrs - dbStatistics.SchHrs);
                case MetricType.FohActHrs:
                    return (decimal?)dbStatistics.FohActHrs.DivideSafe(dbStatistics.FohSchHrs);
                case MetricType.FohSchHrs:
                    return (decimal?)dbStatistics.FohActHrs.DivideSafe(dbStatistics.FohSchHrs);
                case MetricType.VarFohHrs:
                    return new decimal(dbStatistics.FohActHrs - dbStatistics.FohSchHrs);
                case MetricType.BohActHrs:
                    return (decimal?)dbStatistics.BohActHrs.DivideSafe(dbStatistics.BohSchHrs);
                case MetricType.BohSchHrs:
                    return (decimal?)dbStatistics.BohActHrs.DivideSafe(dbStatistics.BohSchHrs);
                case MetricType.VarBohHrs:
                    return new decimal(dbStatistics.BohActHrs - dbStatistics.BohSchHrs);
                case MetricType.FohNumber:
                    // Scheduled hours are scaled by four before the headcount is subtracted: with
                    // 10 scheduled FOH hours and a FohNumber of 45, the result is 45 - 40 = 5.
                    return new decimal(dbStatistics.FohNumber - dbStatistics.FohSchHrs * 4d);
                case MetricType.BohNumber:
                    return new decimal(dbStatistics.BohNumber - dbStatistics.BohSchHrs * 4d);
                case MetricType.MgmtNumber:
                    // Management scheduled hours are not read from a field but derived as total
                    // minus BOH minus FOH. With 30, 10 and 12 hours that is 8, and times four
                    // gives 32, which is then taken from MgmtNumber.
                    return new decimal(dbStatistics.MgmtNumber - (dbStatistics.SchHrs -
                        (dbStatistics.BohSchHrs + dbStatistics.FohSchHrs)) * 4d);
                case MetricType.ActLaborPercent:
                    // The percent cases divide labor by actual sales rather than by any forecast
                    // value.
                    return (decimal?)(dbStatistics.ActLab.DivideSafe(dbStatistics.Sales));
                case MetricType.ActFohPercent:
                   return (decimal?)dbStatistics.FohActLab.DivideSafe((double)dbStatistics.Sales);
                case MetricType.ActBohPercent:
                    return (decimal?)dbStatistics.BohActLab.DivideSafe((double)dbStatistics.Sales);
                case MetricType.SalesPer:
                    // Gives sales per actual labor hour; sales is cast to double so DivideSafe is
                    // called on a double.
                    return (decimal?)((double)dbStatistics.Sales).DivideSafe(dbStatistics.ActHrs);
                case MetricType.PercentVarianceSales:
                    return (decimal?)dbStatistics.Sales.DivideSafe(dbStatistics.ForecastedSales);
                case MetricType.CheckAverage:
                    // Average per check is actual sales over actual checks, with no forecast
                    // involved.
                    return (decimal?)dbStatistics.Sales.DivideSafe(dbStatistics.Checks);
                case MetricType.PercentVarianceGuests:
                    return (decimal?)dbStatistics.Guests.DivideSafe(dbStatistics.ForecastedGuests);
                case MetricType.EmployeesClocked:
                    // Returns the management count unchanged, not a difference.
                    return dbStatistics.MgmtNumber;
                default:
                    // Unlisted metrics give a zero value, not null, so callers cannot tell them
                    // apart from a real zero delta.
                    return new decimal();
            }
        }
    }
}
