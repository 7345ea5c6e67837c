/*
 * An analytics event whose only customization is the fixed name TaskSummary_Search.
 */
using Common.Analytics;

namespace RealTime.Analytics
{
    public class TaskSummarySearchEvent : AnalyticsEvent
    {
        public TaskSummarySearchEvent() : base("TaskSummary_Search")
        {
        }
    }
}
