/*
 * Actual reflector that reports the clocked-in count, maps ActualNetSales to the Sales case and
 * converts money values to corporate currency when the constructor flag is set; everything else
 * goes to DD2ActualReflector.
 */
using System;

using RealTime.DB.Models;
using RealTime.Enums;
using RealTime.Infrastructure.Extensions;

namespace RealTime.Infrastructure.Metrics
{
    public class DD2ActualReflector_07_00 : DD2ActualReflector
    {
        private readonly bool _isCurrencyConversionEnabled;

        public DD2ActualReflector_07_00(bool isCurrencyConversionEnabled = false)
		{
			_isCurrencyConversionEnabled = isCurrencyConversionEnabled;
		}

        public override decimal? Reflect(StatisticDBModel dbStatistics, MetricType metric)
        {
            if (dbStatistics == null)
                throw new ArgumentNullException("dbStatistics");

            switch (metric)
            {
                case MetricType.EmployeesClocked:
                    return (decimal?)dbStatistics.TotalClockedInNumber;

                case MetricType.ActualNetSales:
                    // Re-enters the base with Sales, so the result is GetValue of
                    // dbStatistics.Sales and therefore converted by the override below.
                    return base.Reflect(dbStatistics, MetricType.Sales);

                default:
                    return base.Reflect(dbStatistics, metric);
            }
        }

        /// <summary>
        /// The flag, false by default, is passed to ConvertToCorpCurrency on every call.
        /// </summary>
        protected override long GetValue(StatisticDBModel model, long value)
        {
            return model.ConvertToCorpCurrency(_isCurrencyConversionEnabled, value);
        }

        protected override double GetValue(StatisticDBModel model, double value)
        {
            return model.ConvertToCorpCurrency(_isCurrencyConversionEnabled, value);
        }
    }
}
