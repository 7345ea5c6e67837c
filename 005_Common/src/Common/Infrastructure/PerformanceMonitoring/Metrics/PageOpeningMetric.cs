/*
 * Names the page opening metric; its value and approximation come from PerformanceMetric.
 */
using Common.Infrastructure.PerformanceMonitoring.Metrics;

namespace Common.Infrastructure.PerformanceMonitoring.Metrics
{
    public class PageOpeningMetric : PerformanceMetric
    {
        public override string Name => "Page Opening Time";
    }
}
