/*
 * Forecast reflector that reads the scheduled head counts and scheduled clocked-in number straight
 * from the row, and converts money values to corporate currency when the constructor flag is set,
 * leaving all other metrics to DD1ForecastReflector_05_30.
 */
using System;

using RealTime.DB.Models;
using RealTime.Enums;
using RealTime.Infrastructure.Extensions;

namespace RealTime.Infrastructure.Metrics
{
    public class DD1ForecastReflector_07_00 : DD1ForecastReflector_05_30
    {
        /// <summary>
        /// Set once in the constructor, false by default, and passed to every ConvertToCorpCurrency
        /// call.
        /// </summary>
        private readonly bool _isCurrencyConversionEnabled;	

		public DD1ForecastReflector_07_00(bool isCurrencyConversionEnabled = false)
		{
			_isCurrencyConversionEnabled = isCurrencyConversionEnabled;
		}

        public override decimal? Reflect(StatisticDBModel dbStatistics, MetricType metric)
        {
            if (dbStatistics == null)
                throw new ArgumentNullException("dbStatistics");

            switch (metric)
            {
                // Reads the stored scheduled counts instead of the hours-times-four values the
                // base computes.
                case MetricType.FohNumber:
                    return (decimal?)(dbStatistics.FohNumberSch);

                case MetricType.BohNumber:
                    return (decimal?)(dbStatistics.BohNumberSch);

                case MetricType.MgmtNumber:
                    return (decimal?)(dbStatistics.MgmtNumberSch);

                case MetricType.EmployeesClocked:
                    return (decimal?)(dbStatistics.TotalClockedInSchNumber);

                case MetricType.ActualNetSales:
                    // If ForecastedNetSales is a nullable double, the private overload is chosen,
                    // so a null forecast stays null instead of being converted.
                    var value = GetValue(dbStatistics, dbStatistics.ForecastedNetSales);
                    return (decimal?)(value);

                default:
                    return base.Reflect(dbStatistics, metric);
            }
        }

        /// <summary>
        /// Overrides the base hook, so every case DD1ForecastReflector_05_30 routes through
        /// GetValue is converted as well.
        /// </summary>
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
            if (value == null)
            {
                return null;
            }

            return model.ConvertToCorpCurrency(_isCurrencyConversionEnabled, value.Value);
        }
    }
}
