/*
 * A contract for objects exposing a settable MetricQuantity for presenters to read.
 */
namespace RealTime.Infrastructure.Metrics
{
    public interface IPresenterSource
    {
        MetricQuantity MetricQuantity { get; set; }
    }
}
