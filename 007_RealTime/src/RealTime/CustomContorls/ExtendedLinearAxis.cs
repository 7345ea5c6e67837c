/*
 * OxyPlot linear axis that shortens tick labels by scaling large values and adding a K, M or B
 * suffix.
 */
using OxyPlot;
using OxyPlot.Axes;
using System;

namespace RealTime.CustomContorls
{
    public class ExtendedLinearAxis : LinearAxis
    {
        /// <summary>
        /// Examples: 2500 exceeds 99, so it becomes 2.5 and prints "2.5K"; 1500000 becomes "1.5M";
        /// 5000000000 becomes "5B". Values of 99 or less, and all negatives, match no branch and
        /// print unscaled.
        /// </summary>
        protected override string FormatValueOverride(double x)
        {
            var suffix = string.Empty;
            // The bounds sit one digit below each unit, so 100 already prints as "0.1K" and 100000
            // as "0.1M".
            if (x > 99999999)
            {
                x = x / Math.Pow(10, 9);
                suffix = "B";
            }
            else if (x > 99999)
            {
                x = x / Math.Pow(10, 6);
                suffix = "M";
            }
            else if (x > 99)
            {
                x = x / Math.Pow(10, 3);
                suffix = "K";
            }

            // "0.#" keeps at most one decimal. Separators come from the app-wide NumberFormat.
            return x.ToString("0.#", AppSettings.Instance.NumberFormat) + suffix;
        }
    }
}
