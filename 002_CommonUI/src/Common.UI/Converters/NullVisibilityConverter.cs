using System;
using System.Globalization;

namespace Common.UI.Converters
{
    /// <summary>
    ///  Visible when the value is null.
    /// </summary>
    public class NullVisibilityConverter : BaseValueConverter<object, bool>
    {
        public override bool Convert(object value, Type targetType, object parameter, CultureInfo culture) => value == null;
    }

    /// <summary>
    ///  Visible when the value is set.
    /// </summary>
    public class NotNullVisibilityConverter : BaseValueConverter<object, bool>
    {
        public override bool Convert(object value, Type targetType, object parameter, CultureInfo culture) => value != null;
    }
}
