/*
 * A metric event named MetricAdded, labelled with the metric name passed in.
 */
namespace RealTime.Analytics
{
    public class MetricAddedEvent : BaseMetricEvent
    {
        public MetricAddedEvent(string metricName) : base("MetricAdded", metricName)
        {
        }
    }
}
