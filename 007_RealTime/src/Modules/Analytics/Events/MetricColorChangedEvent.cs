/*
 * A metric event named MetricColorChanged, labelled with the given metric name.
 */
namespace RealTime.Analytics
{
    public class MetricColorChangedEvent : BaseMetricEvent
    {
        public MetricColorChangedEvent(string metricName) : base("MetricColorChanged", metricName)
        {
        }
    }
}
