/*
 * A metric event named MetricLongPressed, labelled with the given metric name.
 */
namespace RealTime.Analytics
{
    public class MetricLongPressedEvent : BaseMetricEvent
    {
        public MetricLongPressedEvent(string metricName) : base("MetricLongPressed", metricName)
        {
        }
    }
}
