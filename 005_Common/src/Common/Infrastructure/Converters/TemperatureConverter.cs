/*
 * Converts temperatures between Celsius and Fahrenheit, rounded to two decimals, and maps unit
 * types to and from the letters C and F.
 */
namespace Common.Infrastructure.Converters
{
	using System;
	using Core.Enums;

	public static class TemperatureConverter
	{
		#region Public Methods
		/// <summary>
		/// Example: 100 becomes 1.8 × 100 + 32 = 212.
		/// </summary>
		public static double CelsiusToFahrenheit(this double celsius) => Math.Round(9.0f / 5 * celsius + 32, 2);

		/// <summary>
		/// Null passes through as null; any other value uses the non-nullable overload.
		/// </summary>
		public static double? CelsiusToFahrenheit(this double? celsius) => celsius == null ? default(double?) : CelsiusToFahrenheit(celsius.GetValueOrDefault());

		/// <summary>
		/// Example: 212 becomes (212 − 32) × 5/9 = 100.
		/// </summary>
		public static double FahrenheitToCelsius(this double fahrenheit) => Math.Round(5.0f / 9 * (fahrenheit - 32), 2);

		public static double? FahrenheitToCelsius(this double? fahrenheit) => fahrenheit == null ? default(double?) : FahrenheitToCelsius(fahrenheit.GetValueOrDefault());

		public static string ToShortString(this TemperatureUnitType unitType, bool withDegreeSign = false)
		{
			string result;
			switch (unitType)
			{
				case TemperatureUnitType.Celsius:
					result = "C";
					break;

				case TemperatureUnitType.Fahrenheit:
					result = "F";
					break;

				default:
					// An unknown unit returns an empty string, even when a degree sign was
					// requested.
					return string.Empty;
			}

			return withDegreeSign ? CommonResources.DegreeSign + result : result;
		}

		public static TemperatureUnitType ParseUnitType(string shortString)
		{
			// Matching is exact and case-sensitive, so "c" or a string with the degree sign gives
			// None.
			switch (shortString)
			{
				case "C":
					return TemperatureUnitType.Celsius;
				case "F":
					return TemperatureUnitType.Fahrenheit;
				default:
					return TemperatureUnitType.None;
			}
		}
		#endregion
	}
}
