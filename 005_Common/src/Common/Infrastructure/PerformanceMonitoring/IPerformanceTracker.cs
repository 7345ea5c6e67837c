/*
 * Exposes the page tracker, and records a long value under a PerformanceMetric type.
 */
using Common.Infrastructure.PerformanceMonitoring.Metrics;

namespace Common.Infrastructure.PerformanceMonitoring
{
    public interface IPerformanceTracker
    {
        IPagePerformanceTracker PageTracker { get; }

        void Track<TPerformanceMetric>(long value) where TPerformanceMetric : PerformanceMetric;
    }
}
