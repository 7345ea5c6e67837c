/*
 * Extends the inherited consolidation with scheduled headcounts, clocked-in totals and net sales,
 * and converts monetary values for each item into the corporate currency when the flag allows it.
 * The public overload stores the flag in a field before it calls the inherited Aggregate. The
 * overridden GetValue methods therefore read that flag during the call and during the sums that
 * follow it. The field keeps the last caller's setting after the call returns.
 */
using System.Collections.Generic;
using System.Linq;
using RealTime.DB.Models;
using RealTime.Infrastructure.Extensions;

namespace RealTime.Infrastructure.Metrics
{
    public class ConsolidatedStatisticAggregator_07_00 : ConsolidatedStatisticAggregator_05_30
    {
        private bool _isCurrencyConversionEnabled;

        public StatisticDBModel Aggregate(IEnumerable<StatisticDBModel> source, bool isCurrencyConversionEnabled)
        {
            _isCurrencyConversionEnabled = isCurrencyConversionEnabled;
            var model = Aggregate(source);
            if (source?.Any() == true)
            {
                model.FohNumberSch = source.Sum(x => x.FohNumberSch);
                model.BohNumberSch = source.Sum(x => x.BohNumberSch);
                model.MgmtNumberSch = source.Sum(x => x.MgmtNumberSch);

                // Clocked-in totals are all or nothing: a single null item makes the total null,
                // so 4, null and 6 give null rather than 10.
                model.TotalClockedInNumber = source.Any(x => x.TotalClockedInNumber == null)
                    ? (long?)null
                    : source.Sum(x => x.TotalClockedInNumber);
                model.TotalClockedInSchNumber = source.Any(x => x.TotalClockedInSchNumber == null)
                    ? (long?)null
                    : source.Sum(x => x.TotalClockedInSchNumber);
                model.EmployeesClockedIn = model.TotalClockedInNumber;

                // Net sales are null only when no item has a value. Otherwise Sum skips the nulls,
                // so 10, null and 5 give 15 after each item is converted.
                model.ActualNetSales = !source.Any(x => x.ActualNetSales.HasValue)
                    ? (double?)null
                    : source.Sum(x => GetValue(x, x.ActualNetSales));

                model.ForecastedNetSales = !source.Any(x => x.ForecastedNetSales.HasValue)
                    ? (double?)null
                    : source.Sum(x => GetValue(x, x.ForecastedNetSales));
            };

            return model;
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
            if (value == null)
            {
                return null;
            }

            return model.ConvertToCorpCurrency(_isCurrencyConversionEnabled, value.Value);
        }
    }
}
