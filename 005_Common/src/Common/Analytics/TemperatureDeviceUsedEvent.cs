/*
 * An event named TemperatureDeviceUsed that keeps the base label, value and properties.
 */
namespace Common.Analytics
{
    public class TemperatureDeviceUsedEvent : AnalyticsEvent
    {
        public TemperatureDeviceUsedEvent() : base("TemperatureDeviceUsed")
        {
        }
    }
}
