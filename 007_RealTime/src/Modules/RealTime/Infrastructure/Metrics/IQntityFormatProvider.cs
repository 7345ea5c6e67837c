/*
 * A contract that turns a possibly null metric value into display text, using its metric type and
 * a location number format.
 */
using System.Globalization;
using RealTime.Enums;

namespace RealTime.Infrastructure.Metrics
{
    public interface IQuntityFormatProvider
    {
        string GetQuantityString(decimal? value, MetricType type, NumberFormatInfo locationNumberFormat);
    }
}
