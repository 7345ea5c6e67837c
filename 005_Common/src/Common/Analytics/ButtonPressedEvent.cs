/*
 * The event name is the given name followed by ButtonPressed; for example, Save becomes
 * SaveButtonPressed.
 */
namespace Common.Analytics
{
    public class ButtonPressedEvent : AnalyticsEvent
    {
        public ButtonPressedEvent(string name) : base($"{name}ButtonPressed")
        {
        }
    }
}
