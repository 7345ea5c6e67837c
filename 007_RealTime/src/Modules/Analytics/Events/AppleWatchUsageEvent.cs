/*
 * An analytics event whose only customization is the fixed name AppleWatchUsage.
 */
using Common.Analytics;

namespace RealTime.Analytics
{
    public class AppleWatchUsageEvent : AnalyticsEvent
    {
        public AppleWatchUsageEvent() : base("AppleWatchUsage")
        {
        }
    }
}
