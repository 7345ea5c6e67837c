/*
 * Maps one statistics record to a single actual value for the requested metric. It handles two
 * metrics itself and passes every other metric to the base reflector. The flag given at
 * construction is read by all three GetValue overloads, which pass amounts through
 * ConvertToCorpCurrency. The two overrides replace the base class's protected hooks, so any
 * inherited code that calls them also gets converted values.
 */
using Core.Extensions;
using RealTime.DB.Models;
using RealTime.Enums;
using RealTime.Infrastructure.Extensions;
using System;

namespace RealTime.Infrastructure.Metrics
{
    /// <summary>
    /// Converts orientation Actual datamodel to Labor Actual quantity reflector model depends on metricType parameter.
    /// </summary>
    public class DD1ActualReflector_07_00 : DD1ActualReflector_05_30
    {
        private bool _isCurrencyConversionEnabled;

        public DD1ActualReflector_07_00(bool isCurrencyConversionEnabled = false)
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
                
                case MetricType.EmployeesClocked:                    
                    return dbStatistics.TotalClockedInNumber;
                case MetricType.ActualNetSales:
                    // Binds to the private nullable overload, so a missing net sales value yields
                    // null rather than a converted zero.
                    return (decimal?)GetValue(dbStatistics, dbStatistics.ActualNetSales);       
                default:
                    return base.Reflect(dbStatistics, metric);
            }            
        }

        protected override long GetValue(StatisticDBModel model, long value)
        {
            return model.ConvertToCorpCurrency(_isCurrencyConversionEnabled, value);
        }

        protected override double GetValue(StatisticDBModel model, double value)
        {
            return model.ConvertToCorpCurrency(_isCurrencyConversionEnabled, value);
        }

        private double? GetValue(StatisticDBModel model, double? value)
        {
            if (!value.HasValue)
            {
                return null;
            }

            return model.ConvertToCorpCurrency(_isCurrencyConversionEnabled, value.Value);
        }
    }
}
