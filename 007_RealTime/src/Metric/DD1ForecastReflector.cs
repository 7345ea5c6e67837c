/*
 * Returns, for each metric, the forecast or scheduled figure from one statistics record, so the
 * actual, scheduled and Var forms of a metric usually share one value. Headcount metrics are
 * estimated as scheduled hours times four, and a few metrics read other fields directly. Reflect
 * is virtual so that derived reflectors can replace cases, and unlisted metrics give zero, not
 * null.
 */
using System;
using RealTime.DB.Models;
using RealTime.Enums;

namespace RealTime.Infrastructure.Metrics
{
    /// <summary>
    /// Converts orientation Forecast datamodel to Labor Forecast quantity reflector model depends on metricType parameter.
    /// </summary>
    public class DD1ForecastReflector : IQuantityReflector<StatisticDBModel>
    {
        public virtual decimal? Reflect(StatisticDBModel dbStatistics, MetricType metric)
        {
            if (dbStatistics == null)
            {
                // Every case reads a field, so a null record is rejected before the switch.
                throw new ArgumentNullException(nameof(dbStatistics));
            }

            switch (metric)
            {
                case MetricType.Sales:
                    // Sales, ForecastedSales and VarSales all return the forecast, and the same
                    // pattern holds for checks, guests, labor and hours.
                    return (decimal)dbStatistics.ForecastedSales;
                case MetricType.ForecastedSales:
                    return (decimal)dbStatistics.ForecastedSales;
                case MetricType.VarSales:
                    return (decimal)dbStatistics.ForecastedSales;
                case MetricType.Checks:
                    return (decimal)dbStatistics.ForecastedChecks;
                case MetricType.ForecastedChecks:
                    return (decimal)dbStatistics.ForecastedChecks;
                case MetricType.VarChecks:
                    return (decimal)dbStatistics.ForecastedChecks;
                case MetricType.Guests:
                    return (decimal)dbStatistics.ForecastedGuests;
                case MetricType.ForecastedGuests:
                    return (decimal)dbStatistics.ForecastedGuests;
                case MetricType.VarGuests:
                    return (decimal)dbStatistics.ForecastedGuests;
                case MetricType.ActLab:
                    return (decimal)dbStatistics.SchLab;
                case MetricType.SchLab:
                    return (decimal)dbStatistics.SchLab;
                case MetricType.VarLab:
                    return (decimal)dbStatistics.SchLab;
                case MetricType.FohActLab:
                    // new decimal(double) throws OverflowException for NaN, infinity or values
                    // beyond the decimal range.
                    return new decimal(dbStatistics.FohSchLab);
                case MetricType.FohSchLab:
                    return new decimal(dbStatistics.FohSchLab);
                case MetricType.VarFohLab:
                    return new decimal(dbStatistics.FohSchLab);
                case MetricType.BohActLab:
                    return new decimal(dbStatistics.BohSchLab);
                case MetricType.BohSchLab:
                    return new decimal(dbStatistics.BohSchLab);
                case MetricType.VarBohLab:
                    return new decimal(dbStatistics.BohSchLab);
                case MetricType.ActHrs:
                    return new decimal(dbStatistics.SchHrs);
                case MetricType.SchHrs:
                    return new decimal(dbStatistics.SchHrs);
                case MetricType.VarHrs:
                    return new decimal(dbStatistics.SchHrs);
                case MetricType.FohActHrs:
                    return new decimal(dbStatistics.FohSchHrs);
                case MetricType.FohSchHrs:
                    return new decimal(dbStatistics.FohSchHrs);
                case MetricType.VarFohHrs:
                    return new decimal(dbStatistics.FohSchHrs);
                case MetricType.BohActHrs:
                    return new decimal(dbStatistics.BohSchHrs);
                case MetricType.BohSchHrs:
                    return new decimal(dbStatistics.BohSchHrs);
                case MetricType.VarBohHrs:
                    return new decimal(dbStatistics.BohSchHrs);
                case MetricType.FohNumber:
                    // Scheduled hours times four: 10 FOH hours estimate 40, the same figure
                    // DD1DeltaReflector subtracts from the actual FohNumber.
                    return new decimal(dbStatistics.FohSchHrs * 4d);
                case MetricType.BohNumber:
                    return new decimal(dbStatistics.BohSchHrs * 4d);
                case MetricType.MgmtNumber:
                    // Management hours are derived as total minus BOH minus FOH; 30, 10 and 12
                    // give 8, and so 32.
                    return new decimal((dbStatistics.SchHrs - (dbStatistics.BohSchHrs + dbStatistics.FohSchHrs))
                                       * 4d);
                case MetricType.ActLaborPercent:
                    // The percent metrics return scheduled labor itself, not a ratio to sales.
                    return (decimal)dbStatistics.SchLab;
                case MetricType.ActFohPercent:
                    return new decimal(dbStatistics.FohSchLab);
                case MetricType.ActBohPercent:
                    return new decimal(dbStatistics.BohSchLab);
                case MetricType.SalesPer:
                    // SalesPer returns the actual hours field, not a scheduled one.
                    return new decimal(dbStatistics.ActHrs);
                case MetricType.PercentVarianceSales:
                    return (decimal)dbStatistics.ForecastedSales;
                case MetricType.CheckAverage:
                    // CheckAverage returns the actual check count, not ForecastedChecks.
                    return (decimal)dbStatistics.Checks;
                case MetricType.PercentVarianceGuests:
                    return (decimal)dbStatistics.ForecastedGuests;
                case MetricType.EmployeesClocked:
                    // The clocked-employee metric returns only the BOH count.
                    return dbStatistics.BohNumber;
                default:
                    // Unlisted metrics give zero.
                    return new decimal();
            }
        }
    }
}
