/*
 * An analytics event whose only customization is the fixed name AppSleep.
 */
using Common.Analytics;

namespace RealTime.Analytics
{
    public class AppSleepEvent : AnalyticsEvent
    {
        public AppSleepEvent() : base("AppSleep")
        {
        }
    }
}
