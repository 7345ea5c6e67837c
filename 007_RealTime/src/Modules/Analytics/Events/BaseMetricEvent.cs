/*
 * An analytics event that takes its name from the caller and reports the metric name passed with
 * it as its label text.
 */
using Common.Analytics;

namespace RealTime.Analytics
{
    public class BaseMetricEvent : AnalyticsEvent
    {
        private readonly string _metricName;

        public BaseMetricEvent(string eventName, string metricName) : base(eventName)
        {
            _metricName = metricName;
        }

        public override string GetLabelText()
        {
            return _metricName;
        }
    }
}
