/*
 * Extension that parses a string into a numeric struct, taking the app's own decimal separator
 * into account.
 */
namespace Common.Infrastructure.Converters
{
	using Common.Infrastructure.AppState;
	using System;
	using System.Globalization;

	public static class StringToNumberConverter
	{
		public static T ToNumber<T>(this string value)
			where T : struct
		{
			try
			{
				// Example: with app separator "," and culture separator ".", "3,5" becomes "3.5"
				// and parses as 3.5.
				var number = value?.Replace(BaseAppSettings.Instance.NumberFormat.NumberDecimalSeparator, CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator);
				return (T)Convert.ChangeType(number, typeof(T), CultureInfo.CurrentCulture);
			}
			catch
			{
				// Null or unparsable input gives default(T), such as 0.
				return default;
			}
		}
	}
}
