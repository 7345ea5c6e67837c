/*
 * Gives subclasses a typed Convert and adapts it to the untyped IValueConverter interface;
 * converting back always throws.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace Common.UI.Converters
{
    /// <summary>
    ///  A one-way converter typed by its source and target.
    /// </summary>
    public abstract class BaseValueConverter<TFrom, TTo> : IValueConverter
    {
        public abstract TTo Convert(TFrom value, Type targetType, object parameter, CultureInfo culture);

        /// <summary>
        /// A value that is not a TFrom, null included, reaches the typed Convert as default(TFrom).
        /// </summary>
        object IValueConverter.Convert(object value, Type targetType, object parameter, CultureInfo culture)
            => Convert(value is TFrom from ? from : default, targetType, parameter, culture);

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
            => throw new NotSupportedException();
    }
}
