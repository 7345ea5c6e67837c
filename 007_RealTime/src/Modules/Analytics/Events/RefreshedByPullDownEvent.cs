/*
 * Defines an analytics event that carries no data beyond the fixed name "RefreshedByPullDown" it
 * passes to its base class.
 */
using Common.Analytics;

namespace RealTime.Analytics
{
    public class RefreshedByPullDownEvent : AnalyticsEvent
    {
        public RefreshedByPullDownEvent() : base("RefreshedByPullDown")
        {
        }
    }
}
