/*
 * Formats a TimeSpan as two-digit hours and minutes in invariant culture, so 9h5m gives "09:05".
 */
using RealTime.Enums;
using System;
using System.Globalization;
namespace RealTime.Infrastructure.Metrics
{
    public static class DD2TimeFormatProvider
    {
        public static string GetTimeString( TimeSpan time )
        {
            return time.ToString( @"hh\:mm", CultureInfo.InvariantCulture );
        }
    }
}
