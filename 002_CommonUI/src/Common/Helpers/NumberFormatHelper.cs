/*
 * Builds a number format from a culture, with optional overrides for the currency symbol and the
 * separators.
 */
using System.Globalization;

namespace Common.Helpers
{
    public static class NumberFormatHelper
    {
        /// <summary>
        ///  The number format of a location: the culture's format with the location's currency and separators.
        /// </summary>
        public static NumberFormatInfo GetNumberFormatInfo(string currencySymbol, string decimalPoint, string groupingSeparator, string culture = null)
        {
            // Cloned because a culture's own format can be read-only and shared; the copy can be
            // changed freely. A null culture uses the current culture, and a null or empty
            // override keeps the culture's value.
            var format = (NumberFormatInfo)(culture == null ? CultureInfo.CurrentCulture : CultureInfo.GetCultureInfo(culture)).NumberFormat.Clone();

            if (!string.IsNullOrEmpty(currencySymbol))
            {
                format.CurrencySymbol = currencySymbol;
            }

            if (!string.IsNullOrEmpty(decimalPoint))
            {
                // Setting all three keeps numbers, currency and percentages consistent; for
                // example, with "," here and "." as the grouping separator, 1234.5 formatted as N1
                // reads 1.234,5.
                format.NumberDecimalSeparator = format.CurrencyDecimalSeparator = format.PercentDecimalSeparator = decimalPoint;
            }

            if (!string.IsNullOrEmpty(groupingSeparator))
            {
                format.NumberGroupSeparator = format.CurrencyGroupSeparator = format.PercentGroupSeparator = groupingSeparator;
            }

            return format;
        }
    }
}
