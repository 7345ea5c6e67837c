/*
 * An analytics event with a caller-chosen name whose Label is the optional action, or null when it
 * is omitted.
 */
using Common.Analytics;

namespace RealTime.Analytics
{
    public class CrossAppNavigationEvent : AnalyticsEvent
    {
        public CrossAppNavigationEvent(string name, string action = null) : base(name)
        {
            Label = action;
        }
    }
}
