/*
 * Holds a single nullable actual-net-sales figure behind IDayMetricsStorage, with no logic of its
 * own.
 */
using RealTime.DB.Models;
using RealTime.Infrastructure.Extensions;
using RealTime.Models;
using Xamarin.Essentials;

namespace RealTime.Infrastructure.Metrics.DayMetrics
{
    internal class DayMetricsStorage : IDayMetricsStorage
    {
        public double? ActualNetSales { get; set; }
    }
}
