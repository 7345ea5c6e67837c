/*
 * Names the first and last MetricType values that bound the 220 group.
 */
namespace RealTime.Enums
{
    public sealed class MetricTypeConstants
    {
        public const MetricType FirstIn220 = MetricType.EarnedHrs;
        public const MetricType LastIn220 = MetricType.CumulativeVarBohEarnedHrs;
    }
}
