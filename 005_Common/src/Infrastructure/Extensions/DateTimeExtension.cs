/*
 * Formats dates for display and for SQLite text columns, always with the invariant culture; the
 * date part of display strings comes from BaseAppSettings' LocationDateFormat.
 */
using System;
using System.Globalization;
using Common.Infrastructure.AppState;

namespace Common.Infrastructure.Extensions
{
    public static class DateTimeExtension
    {
        /// <summary>
        /// Fixed-width local timestamp with no offset or fraction, so stored strings sort as text
        /// in time order.
        /// </summary>
        public const string SQLiteDaTeFormat = "yyyy-MM-ddTHH:mm:ss";
        public const string SQLiteShortDateFormat = "yyyy-MM-dd";

        private const string DefaultTimeFormat = "mm:ss";

        public static string ConvertToDateTimeString(this DateTime? source, string timeFormat = DefaultTimeFormat,
            bool needToShowDate = false, string defaultString = "N/A")
        {
            if (!source.HasValue)
            {
                return defaultString ?? "N/A";
            }

            // The date line appears only for days before today and comes before a newline and the
            // time. The default "mm:ss" shows only minutes and seconds, e.g. 14:07:09 gives
            // "07:09".
            return needToShowDate && DateTime.Today > source.Value.Date ?
                source.Value.ToString(BaseAppSettings.Instance.LocationDateFormat + Environment.NewLine + (timeFormat ?? DefaultTimeFormat), CultureInfo.InvariantCulture) :
                source.Value.ToString(timeFormat ?? DefaultTimeFormat, CultureInfo.InvariantCulture);
        }

        public static string ConvertToDateString(this DateTime? source, string defaultString = "N/A") =>
            source.HasValue ? source.Value.ToString(BaseAppSettings.Instance.LocationDateFormat, CultureInfo.InvariantCulture) : defaultString;

        public static string ToSQLiteString(this DateTime date) => date.ToString(SQLiteDaTeFormat, CultureInfo.InvariantCulture);

        public static string ToShortSQLiteString(this DateTime date) => date.ToString(SQLiteShortDateFormat, CultureInfo.InvariantCulture);
    }
}
