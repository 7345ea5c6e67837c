/*
 * An event named MemoryWarning that keeps the base label, value and properties.
 */
namespace Common.Analytics
{
    public class MemoryWarningEvent : AnalyticsEvent
    {
        public MemoryWarningEvent() : base("MemoryWarning")
        {
        }
    }
}
