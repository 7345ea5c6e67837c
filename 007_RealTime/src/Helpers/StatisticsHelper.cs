/*
 * Sorts drill-down rows by a chosen column and turns statistic rows into metric values. Both sort
 * methods take a column number: 0 sorts by time, and 1, 2 and 3 sort by actual, forecast and delta
 * value. Value sorts break ties by ascending time. GetMetricValues runs each statistic through the
 * 07_00 actual and forecast reflectors to get chart-ready values.
 */
using System.Collections.Generic;
using System.Linq;
using RealTime.DB.Models;
using RealTime.Enums;
using RealTime.Infrastructure.Metrics;
using RealTime.ViewModels.DrillDown2;
using RealTime.ViewModels.DrillDownBase;

namespace RealTime.Helpers
{
    public static class StatisticsHelper
    {
        /// <summary>
        /// The first row is a total: it is held apart, the remaining rows are sorted, and the total
        /// is put back at index 0. The source must hold at least one row, because First throws on
        /// an empty list.
        /// </summary>
        public static IList<DDBaseItemViewModel> DrillDown1SortStatistics(IList<DDBaseItemViewModel> source, int colomnNum, bool isSortDescending)
        {
            var total = source.First();

            var filterSource = source.AsQueryable().Skip(1);
            // With only the total row, or with a colomnNum other than 0 to 3, the rows keep their
            // incoming order.
            if (filterSource.Any())
            {
                switch (colomnNum)
                {
                    case 0:
                        filterSource = isSortDescending ? filterSource.OrderByDescending(x => x.LocationTimeString) : filterSource.OrderBy(x => x.LocationTimeString);
                        break;
                    case 1:
                        // Ties on ActualValue are always broken by ascending LocationTimeString,
                        // even in a descending sort. For example, rows with values 5, 5 and 3
                        // sorted descending give the two 5s in time order, then the 3.
                        filterSource = isSortDescending ? filterSource.OrderByDescending(x => x.ActualValue).ThenBy(x => x.LocationTimeString) : filterSource.OrderBy(x => x.ActualValue).ThenBy(x => x.LocationTimeString);
                        break;
                    case 2:
                        filterSource = isSortDescending ? filterSource.OrderByDescending(x => x.ForecastValue).ThenBy(x => x.LocationTimeString) : filterSource.OrderBy(x => x.ForecastValue).ThenBy(x => x.LocationTimeString);
                        break;
                    case 3:
                        filterSource = isSortDescending ? filterSource.OrderByDescending(x => x.DeltaValue).ThenBy(x => x.LocationTimeString) : filterSource.OrderBy(x => x.DeltaValue).ThenBy(x => x.LocationTimeString);
                        break;
                }
            }

            // The result is a new list, so the caller's source list is never reordered.
            var result = filterSource.ToList();
            result.Insert(0, total);
            return result;
        }

        /// <summary>
        /// Has no total row, so every row is sorted. Each element must be a DD2ItemViewModel,
        /// because Cast throws when the rows are enumerated for sorting.
        /// </summary>
        public static IList<DDBaseItemViewModel> DrillDown2SortStatistics(IEnumerable<DDBaseItemViewModel> source, int colomnNum, bool isSortDescending)
        {
            // Copies the source into a new list, so an unknown colomnNum returns the rows unsorted
            // but still as a separate list.
            var filterSource = source.ToList();
            var metrics = filterSource.Cast<DD2ItemViewModel>();

            if (filterSource.Any())
            {
                switch (colomnNum)
                {
                    case 0:
                        filterSource = isSortDescending ? metrics.OrderByDescending(x => x.StartDateTime).ToList<DDBaseItemViewModel>() : metrics.OrderBy(x => x.StartDateTime).ToList<DDBaseItemViewModel>();
                        break;
                    case 1:
                        // ToList<DDBaseItemViewModel> turns the sorted DD2 items back into the
                        // base type, so filterSource can hold the result.
                        filterSource = isSortDescending ? metrics.OrderByDescending(x => x.ActualValue).ThenBy(x => x.StartDateTime).ToList<DDBaseItemViewModel>() : metrics.OrderBy(x => x.ActualValue).ThenBy(x => x.StartDateTime).ToList<DDBaseItemViewModel>();
                        break;
                    case 2:
                        filterSource = isSortDescending ? metrics.OrderByDescending(x => x.ForecastValue).ThenBy(x => x.StartDateTime).ToList<DDBaseItemViewModel>() : metrics.OrderBy(x => x.ForecastValue).ThenBy(x => x.StartDateTime).ToList<DDBaseItemViewModel>();
                        break;
                    case 3:
                        filterSource = isSortDescending ? metrics.OrderByDescending(x => x.DeltaValue).ThenBy(x => x.StartDateTime).ToList<DDBaseItemViewModel>() : metrics.OrderBy(x => x.DeltaValue).ThenBy(x => x.StartDateTime).ToList<DDBaseItemViewModel>();
                        break;
                }
            }

            return filterSource;
        }

        /// <summary>
        /// The actual value is converted to another currency only when isCurrencyConversionEnabled
        /// is set. The forecast reflector is always built with false, so forecasts are never
        /// converted.
        /// </summary>
        public static IList<MetricValue> GetMetricValues(this IEnumerable<StatisticDBModel> statistics, MetricType metricType, bool isCurrencyConversionEnabled = false)
        {
            var actualReflector = new DD2ActualReflector_07_00(isCurrencyConversionEnabled);
            var forecastReflector = new DD2ForecastReflector_07_00(false);

            // StartDateTime is DataDate plus StartTime: a DataDate at midnight with a StartTime of
            // 07:30 gives 07:30 on that day. When a reflector returns null, GetValueOrDefault
            // gives the type's default value instead.
            var metricValues = statistics.Select(s => new MetricValue
            {
                StartDateTime = s.DataDate.Add(s.StartTime),
                ActualValue = actualReflector.Reflect(s, metricType).GetValueOrDefault(),
                ForecastValue = forecastReflector.Reflect(s, metricType).GetValueOrDefault()
            });
            // ToList runs the query at once, so every reflector call happens here and not when the
            // caller later reads the list.
            return metricValues.ToList();
        }
    }
}
