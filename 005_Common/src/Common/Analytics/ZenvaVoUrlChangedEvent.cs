/*
 * The event is labelled with the server URL captured when it is constructed.
 */
namespace Common.Analytics
{
    public class ZenvaVoUrlChangedEvent : AnalyticsEvent
    {
        public ZenvaVoUrlChangedEvent() : base("ZenvaVoUrlChanged")
        {
        }

        public override string GetLabelText() => ServerUrl;
    }
}
