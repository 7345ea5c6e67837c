/*
 * The label is the location name captured when the event is constructed.
 */
namespace Common.Analytics
{
    public class LocationEvent : AnalyticsEvent
    {
        public LocationEvent() : base("Location")
        {
        }
        public override string GetLabelText() => LocationName;
    }
}
