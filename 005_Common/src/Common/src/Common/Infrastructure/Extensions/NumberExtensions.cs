/*
 * Formats and parses numbers with the app-wide NumberFormat from BaseAppSettings, so text written
 * and read uses the same separators. Nullable overloads return the given default when there is no
 * value. Float overloads widen to double, and ToShortString converts doubles to decimal.
 */
using System;
using System.Globalization;
using Common.Infrastructure.AppState;

namespace Common.Infrastructure.Extensions
{
    public static class NumberExtensions
    {
        public static string ToNumericString(this double? value, string defaultValue = null) =>
            value?.ToNumericString() ?? defaultValue;

        public static string ToNumericString(this double value) =>
            value.ToString(BaseAppSettings.Instance.NumberFormat);

        public static string ToNumericString(this float? value, string defaultValue = null) =>
            value?.ToNumericString() ?? defaultValue;

        public static string ToNumericString(this float value) => ToNumericString((double)value);

        public static string ToNumberString(this double value) => value.ToString("N", BaseAppSettings.Instance.NumberFormat);

        public static string ToNumberString(this float value) => ToNumberString((double)value);

        public static string ToFixedPointString(this double value) => value.ToString("F", BaseAppSettings.Instance.NumberFormat);

        public static string ToFixedPointString(this float value) => ToFixedPointString((double)value);

        public static double ParseDouble(this string value)
        {
            // When parsing fails, TryParse leaves result at 0, so bad text and "0" look alike;
            // ParseDoubleNullable tells them apart.
            double.TryParse(value, NumberStyles.Float, BaseAppSettings.Instance.NumberFormat, out var result);
            return result;
        }

        public static double? ParseDoubleNullable(this string value)
        {
            if (double.TryParse(value, NumberStyles.Float, BaseAppSettings.Instance.NumberFormat, out var result))
            {
                return result;
            }

            return null;
        }

        /// <summary>
        /// Values within 0.01 of a whole number print with no decimals, e.g. 2.004 gives "2"; 2.5
        /// uses "N" with the format's decimal-digit count.
        /// </summary>
        public static string ToShortString(this decimal value) =>
            // Handle the case where the decimal is close to being an integer value as float point arithmetic
            // can cause slight variations (i.e. 1.9999999999999998 insted of 2 for decimal of "1.9999999999999999999999").
            value.ToString(Math.Abs(value - Math.Round(value)) < 0.01M ? "N0" : "N", BaseAppSettings.Instance.NumberFormat);

        /// <summary>
        /// The decimal cast throws OverflowException for NaN, infinities and doubles outside
        /// decimal's range.
        /// </summary>
        public static string ToShortString(this double value) => ToShortString((decimal)value);
    }
}
