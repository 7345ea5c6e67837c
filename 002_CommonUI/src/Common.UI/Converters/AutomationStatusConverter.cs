/*
 * Builds automation ids as the prefix, an underscore and a text for the bound value, using
 * ToStringConverter for values of type T when it is set and ToString otherwise; ConvertBack
 * throws, so bindings must be one-way.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace Common.UI.Converters
{
    /// <summary>
    ///  Turns a value into an automation id: the prefix and the value's text.
    /// </summary>
    public class AutomationStatusConverter<T> : IValueConverter
    {
        private readonly string _namePrefix;

        public AutomationStatusConverter(string namePrefix)
        {
            _namePrefix = namePrefix;
        }

        public Func<T, string> ToStringConverter { get; set; }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Null fails the T test and prints as empty, so null gives "prefix_"; with no
            // ToStringConverter, prefix "Status" and value 3 give "Status_3".
            var text = value is T typed && ToStringConverter != null ? ToStringConverter(typed) : value?.ToString();
            return $"{_namePrefix}_{text}";
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
