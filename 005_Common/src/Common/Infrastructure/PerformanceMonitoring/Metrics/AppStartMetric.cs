/*
 * Names the app start metric; its value and approximation come from PerformanceMetric.
 */
using Common.Infrastructure.PerformanceMonitoring.Metrics;

namespace Common.Infrastructure.PerformanceMonitoring.Metrics
{
    public class AppStartMetric : PerformanceMetric
    {
        public override string Name => "App Start Time";
    }
}
