/*
 * Turns a bound bool into its opposite, in both directions, for Xamarin.Forms bindings.
 */
namespace Common.Infrastructure.Converters
{
	using System;
	using System.Globalization;
	using Xamarin.Forms;

	public class InverseBooleanConverter : IValueConverter
	{
		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			try
			{
				return !(bool)value;
			}
			catch (InvalidCastException)
			{
				// A value that is an object of another type gives false rather than an exception.
				return false;
			}
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			try
			{
				return !(bool)value;
			}
			catch (InvalidCastException)
			{
				return false;
			}
		}
	}
}
