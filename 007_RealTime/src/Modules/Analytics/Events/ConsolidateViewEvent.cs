/*
 * An analytics event whose only customization is the fixed name ConsolidateView.
 */
using Common.Analytics;

namespace RealTime.Analytics
{
    public class ConsolidateViewEvent : AnalyticsEvent
    {
        public ConsolidateViewEvent() : base("ConsolidateView")
        {
        }
    }
}
