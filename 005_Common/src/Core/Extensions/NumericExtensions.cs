using System;

namespace Core.Extensions
{
    public static class NumericExtensions
    {
        /// <summary>
        ///  The quotient, or null when the divisor is zero.
        /// </summary>
        public static decimal? DivideSafe(this long dividend, long divisor)
        {
            return divisor == 0 ? (decimal?)null : (decimal)dividend / divisor;
        }

        /// <summary>
        ///  The quotient, or null when the divisor is no larger than <paramref name="minDivisor"/> in size.
        /// </summary>
        public static decimal? DivideSafe(this double dividend, double divisor, double minDivisor = 0)
        {
            return Math.Abs(divisor) <= minDivisor ? (decimal?)null : (decimal)(dividend / divisor);
        }
    }
}
