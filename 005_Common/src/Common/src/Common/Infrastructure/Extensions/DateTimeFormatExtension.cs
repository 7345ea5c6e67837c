/*
 * Switches a DateTimeFormatInfo between 12-hour and 24-hour time patterns in place, so later short
 * and long time formatting through that info follows the chosen clock.
 */
using System;
using System.Globalization;

namespace Common.Infrastructure.Extensions
{
    public static class DateTimeFormatExtension
    {
        private const string ShortTimePattern12 = "hh:mm tt";
        private const string ShortTimePattern24 = "HH:mm";

        private const string LongTimePattern12 = "h:mm:ss tt";
        private const string LongTimePattern24 = "H:mm:ss";

        public static void ApplyTimeFormat(this DateTimeFormatInfo formatInfo, bool is24HoursTimeFormat)
        {
            if (formatInfo is null)
            {
                throw new ArgumentNullException(nameof(formatInfo));
            }

            // For 14:05, the short pattern gives "02:05 PM" in 12-hour mode and "14:05" in 24-hour
            // mode.
            formatInfo.ShortTimePattern = is24HoursTimeFormat ? ShortTimePattern24 : ShortTimePattern12;
            formatInfo.LongTimePattern = is24HoursTimeFormat ? LongTimePattern24 : LongTimePattern12;
        }
    }
}
