/*
 * An analytics event whose only customization is the fixed name AppResume.
 */
using Common.Analytics;

namespace RealTime.Analytics
{
    public class AppResumeEvent : AnalyticsEvent
    {
        public AppResumeEvent() : base("AppResume")
        {
        }
    }
}
