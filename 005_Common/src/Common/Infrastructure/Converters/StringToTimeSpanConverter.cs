/*
 * AutoMapper converter from string to TimeSpan using the current culture.
 */
namespace Common.Infrastructure.Converters
{
	using System;
	using AutoMapper;

	public class StringToTimeSpanConverter : ITypeConverter<string, TimeSpan>
	{
		public TimeSpan Convert(string source, TimeSpan destination, ResolutionContext context)
		{
			TimeSpan.TryParse(source, out var result);
			// Failed parses yield TimeSpan.Zero.
			return result;
		}
	}
}
