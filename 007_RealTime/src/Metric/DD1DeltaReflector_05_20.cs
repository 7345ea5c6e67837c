/*
 * Reuses the cumulative delta logic of DD1DeltaReflector_05_30 and replaces only the headcount,
 * percent-variance, check-average and clocked-employee cases. All other metrics go to the base
 * Reflect.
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
    public class DD1DeltaReflector_05_20 : DD1DeltaReflector_05_30
    {
        public override decimal? Reflect(StatisticDBModel dbStatistics, MetricType metric)
        {
            if (dbStatistics == null)
            {
                throw new ArgumentNullException(nameof(dbStatistics));
            }

            switch (metric)
            {
                case MetricType.FohNumber:
                    // Unlike the base, the headcount is compared with cumulative rather than
                    // current scheduled hours, still scaled by four.
                    return new decimal(dbStatistics.FohNumber - dbStatistics.CumulativeFohSchHrs * 4d);
                case MetricType.BohNumber:
                    return new decimal(dbStatistics.BohNumber - dbStatistics.CumulativeBohSchHrs * 4d);
                case MetricType.MgmtNumber:
                    return new decimal(dbStatistics.MgmtNumber - (dbStatistics.CumulativeSchHrs -
                        (dbStatistics.CumulativeBohSchHrs + dbStatistics.CumulativeFohSchHrs)) * 4d);

                case MetricType.PercentVarianceSales:
                    return (decimal?)dbStatistics.CumulativeSales.DivideSafe(dbStatistics.CumulativeForecastedSales);
                case MetricType.CheckAverage:
                    // Sales is divided directly here, without the base's GetValue hook, so a
                    // subclass that overrides GetValue would not change this result.
                    return (decimal?)dbStatistics.CumulativeSales.DivideSafe(dbStatistics.CumulativeChecks);
                case MetricType.PercentVarianceGuests:
                    return (decimal?)dbStatistics.CumulativeGuests.DivideSafe(dbStatistics.CumulativeForecastedGuests);
                case MetricType.EmployeesClocked:
                    // Returns MgmtNumber, where the base returns the BOH plus FOH count.
                    return dbStatistics.MgmtNumber;
                default:
                    return base.Reflect(dbStatistics, metric);
            }
        }
    }
}
