using System;
using System.Globalization;
using Common.Enums;
using Common.Infrastructure.Extensions;
using Xamarin.Forms;

namespace Common.UI.Converters
{
    /// <summary>
    ///  The height of the logo over the log-in forms: smaller in landscape.
    /// </summary>
    public class OrientationToLogoImageHeightConverter : IValueConverter
    {
        /// <summary>
        /// Scaled 40 in landscape and 80 otherwise, so a missing or unknown orientation gets the
        /// portrait height.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
            => (double)(value is PageOrientations orientation && !orientation.IsPortrait() ? 40.DeviceValue() : 80.DeviceValue());

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
            => throw new NotSupportedException();
    }
}
