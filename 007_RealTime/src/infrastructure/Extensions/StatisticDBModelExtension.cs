/*
 * Converts amounts into corporate currency by dividing them by the model's currency ratio, with
 * long and double overloads.
 */
using RealTime.DB.Models;

namespace RealTime.Infrastructure.Extensions
{
    public static class StatisticDBModelExtension
    {
        /// <summary>
        /// Returns value unchanged unless conversion is on, the model is non-null and its ratio is
        /// a positive double. Example: 1001 with ratio 4 gives 250, because the cast drops the
        /// fraction.
        /// </summary>
        public static long ConvertToCorpCurrency(this StatisticDBModel model, bool isCurrencyConversionEnabled, long value) =>
            isCurrencyConversionEnabled && model != null && model.CurrencyRatio is double ratio && ratio > 0
                ? (long)(value / ratio)
                : value;

        /// <summary>
        /// Same rule without truncation: 1001 with ratio 4 gives 250.25.
        /// </summary>
        public static double ConvertToCorpCurrency(this StatisticDBModel model, bool isCurrencyConversionEnabled, double value) =>
            isCurrencyConversionEnabled && model != null && model.CurrencyRatio is double ratio && ratio > 0
                ? value / ratio
                : value;
    }
}
