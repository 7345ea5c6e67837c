/*
 * Wraps a function as a one-way converter; the function is required at construction and
 * ConvertBack always throws.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace Common.UI.Converters
{
    /// <summary>
    ///  A one-way converter made from a function.
    /// </summary>
    public class GenericValueConverter<TFrom, TTo> : IValueConverter
    {
        private readonly Func<TFrom, TTo> _convert;

        public GenericValueConverter(Func<TFrom, TTo> convert)
        {
            _convert = convert ?? throw new ArgumentNullException(nameof(convert));
        }

        /// <summary>
        /// Values that are not TFrom, including null, reach the function as default(TFrom), so the
        /// function must accept that.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
            => _convert(value is TFrom from ? from : default);

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
            => throw new NotSupportedException();
    }
}
