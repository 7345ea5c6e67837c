/*
 * Time periods whose values are their length in minutes, from a quarter hour to a full hour.
 */
namespace RealTime.Enums
{
    public enum DetailedStatisticTimePeriod
    {
        Quarter = 15,

        Half = 30,

        ThreeQuarters = 45,

        Hour = 60
    }
}
