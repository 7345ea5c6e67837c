/*
 * Names the data loading metric; its value and approximation come from PerformanceMetric.
 */
using Common.Infrastructure.PerformanceMonitoring.Metrics;

namespace Common.Infrastructure.PerformanceMonitoring.Metrics
{
    public class DataLoadingMetric : PerformanceMetric
    {
        public override string Name => "Data Loading Time";
    }
}
