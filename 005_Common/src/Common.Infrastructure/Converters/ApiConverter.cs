/*
 * Formats and parses the date strings and rounded numbers used at the API boundary, always
 * formatting dates with the en-US culture and parsing them with the invariant culture.
 */
namespace Common.Infrastructure.Converters
{
	using System;
	using System.Globalization;

	public static class ApiConverter
	{
		public static string ConvertDateTimeToShortString(DateTime dateTime, string format)
		{
			// When the format contains a dot, any "/" in the output becomes "."; otherwise "/" is
			// kept.
			var dateTimeSeparator = string.IsNullOrEmpty(format) || !format.Contains(".") ? "/" : ".";
			return dateTime.ToString(format, new CultureInfo("en-US")).Replace("/", dateTimeSeparator);
		}

		public static string ConvertDateTimeToLongString(DateTime dateTime, string format)
		{
			// The time part is a fixed midnight suffix, so the time of day in the value is
			// dropped.
			return ApiConverter.ConvertDateTimeToShortString(dateTime, format) + " 00:00:00 AM";
		}

		public static DateTime ConvertLongStringToDateTime(string str, string format)
		{
			// Only the text before the first space is parsed, so the suffix added above is
			// ignored. Blank input gives the default DateTime instead of throwing.
			var result = !string.IsNullOrWhiteSpace(str) && !string.IsNullOrWhiteSpace(format)
				             ? DateTime.ParseExact(str.Split(' ')[0], format, CultureInfo.InvariantCulture)
				             : new DateTime();
			return result;
		}

		public static double Round(double d, int digits)
		{
			double tenPow = Math.Pow(10, digits);
			// Floor truncates rather than rounds: Round(2.567, 2) gives 256.7 floored to 256, then
			// 2.56. Negative values move down, so -2.561 gives -2.57.
			return (Math.Floor(d * tenPow) / tenPow);
		}
	}
}
