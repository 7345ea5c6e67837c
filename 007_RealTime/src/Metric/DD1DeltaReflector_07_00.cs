/*
 * Extends the cumulative delta reflector with scheduled headcount fields, nullable clocked-in and
 * net sales comparisons, and currency conversion. Its own cases run first, and every other metric
 * goes to the base Reflect. The base's monetary cases call the GetValue overrides here, so the
 * constructor flag decides whether those amounts pass through ConvertToCorpCurrency.
 */
using Core.Extensions;
using RealTime.DB.Models;
using RealTime.Enums;
using RealTime.Infrastructure.Extensions;
using System;

namespace RealTime.Infrastructure.Metrics
{
    /// <summary>
    /// Converts orientation DeltaModel datamodel to Labor Delta quantity reflector model depends on metricType parameter.
    /// </summary>
    public class DD1DeltaReflector_07_00 : DD1DeltaReflector_05_30
    {
        private bool _isCurrencyConversionEnabled;

        public DD1DeltaReflector_07_00(bool isCurrencyConversionEnabled = false)
        {
            _isCurrencyConversionEnabled = isCurrencyConversionEnabled;
        }

        public override decimal? Reflect(StatisticDBModel dbStatistics, MetricType metric)
        {
            if (dbStatistics == null)
            {
                throw new ArgumentNullException(nameof(dbStatistics));
            }

            switch (metric)
            {
                case MetricType.FohNumber:
                    // Headcounts are compared with stored scheduled counts instead of scheduled
                    // hours times four.
                    return new decimal(dbStatistics.FohNumber - dbStatistics.FohNumberSch);
                case MetricType.BohNumber:
                    return new decimal(dbStatistics.BohNumber - dbStatistics.BohNumberSch);
                case MetricType.MgmtNumber:
                    return new decimal(dbStatistics.MgmtNumber - dbStatistics.MgmtNumberSch);

                case MetricType.EmployeesClocked:

                    // A difference is returned only if both counts are present: 12 clocked in
                    // against 10 scheduled gives 2, and a missing side gives null.
                    if(dbStatistics.TotalClockedInNumber.HasValue && dbStatistics.TotalClockedInSchNumber.HasValue)
                    {
                        return (decimal)(dbStatistics.TotalClockedInNumber.GetValueOrDefault() - dbStatistics.TotalClockedInSchNumber.GetValueOrDefault());
                    }

                    return null;

                case MetricType.ActualNetSales:
                    // Net sales give the ratio of actual to forecast, or null when either is
                    // missing; these values are not passed through GetValue.
                    if (dbStatistics.ForecastedNetSales.HasValue)
                    {
                        if (dbStatistics.ActualNetSales.HasValue)
                        {
                            return dbStatistics.ActualNetSales.GetValueOrDefault().DivideSafe(dbStatistics.ForecastedNetSales.Value);
                        }
                    }

                    return null;

                default:
                    return base.Reflect(dbStatistics, metric);
            }
        }

        protected override long GetValue(StatisticDBModel model, long value)
        {
            // Both overrides delegate to ConvertToCorpCurrency with the constructor flag.
            return model.ConvertToCorpCurrency(_isCurrencyConversionEnabled, value);
        }

        protected override double GetValue(StatisticDBModel model, double value)
        {
            return model.ConvertToCorpCurrency(_isCurrencyConversionEnabled, value);
        }
    }
}
