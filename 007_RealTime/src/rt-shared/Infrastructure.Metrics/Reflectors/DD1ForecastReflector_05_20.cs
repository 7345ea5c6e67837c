/*
 * Maps a metric to a forecast quantity from a statistics row, deriving FohNumber, BohNumber and
 * MgmtNumber from the cumulative scheduled-hour fields instead of the per-period ones used by
 * DD1ForecastReflector_05_30, and handing every other metric to that base.
 */
using System;

using RealTime.DB.Models;
using RealTime.Enums;

namespace RealTime.Infrastructure.Metrics
{
    public class DD1ForecastReflector_05_20 : DD1ForecastReflector_05_30
    {
        public override decimal? Reflect(StatisticDBModel dbStatistics, MetricType metric)
        {
            if (dbStatistics == null)
                throw new ArgumentNullException("dbStatistics");

            switch (metric)
            {
                case MetricType.FohNumber:
                    return (decimal?)(dbStatistics.CumulativeFohSchHrs * 4d);
                case MetricType.BohNumber:
                    return (decimal?)(dbStatistics.CumulativeBohSchHrs * 4d);
                case MetricType.MgmtNumber:
                    // Management hours are total cumulative scheduled hours minus the Boh and Foh
                    // parts, times four: CumulativeSchHrs 30, CumulativeBohSchHrs 8 and
                    // CumulativeFohSchHrs 10 give (30 - 18) * 4 = 48.
                    return (decimal?)((dbStatistics.CumulativeSchHrs - (dbStatistics.CumulativeBohSchHrs + dbStatistics.CumulativeFohSchHrs)) * 4d);

                case MetricType.PercentVarianceSales:
                    return (decimal?)dbStatistics.CumulativeForecastedSales;

                case MetricType.CheckAverage:
                    return (decimal?)dbStatistics.CumulativeChecks;

                case MetricType.PercentVarianceGuests:
                    return (decimal?)dbStatistics.CumulativeForecastedGuests;

                case MetricType.EmployeesClocked:
                    return (decimal?)dbStatistics.BohNumber;

                default:
                    return base.Reflect(dbStatistics, metric);
            }
        }
    }
}
