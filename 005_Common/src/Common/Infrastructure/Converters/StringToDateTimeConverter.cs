/*
 * AutoMapper converter that reads a string as a date using en-US formats, whatever the device
 * culture.
 */
namespace Common.Infrastructure.Converters
{
 	using System;
	using AutoMapper;
	using System.Globalization;

	public class StringToDateTimeConverter : ITypeConverter<string, DateTime>
	{
		public DateTime Convert(string source, DateTime destination, ResolutionContext context)
		{
			DateTime.TryParse(source, new CultureInfo("en-US"), DateTimeStyles.None, out var result);
			// Unparsable input yields DateTime.MinValue, the default that TryParse writes.
			return result;
		}
	}
}
