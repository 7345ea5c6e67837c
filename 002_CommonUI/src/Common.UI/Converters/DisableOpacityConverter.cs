/*
 * Maps an enabled flag to one of two opacities fixed when the converter is built; converting back
 * always throws.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace Common.UI.Converters
{
    /// <summary>
    ///  The opacity of a control that can be enabled or not.
    /// </summary>
    public class DisableOpacityConverter : IValueConverter
    {
        private readonly double _enabledOpacity;
        private readonly double _disabledOpacity;

        /// <summary>
        /// Each instance keeps its own pair, so different controls can use different opacities.
        /// </summary>
        public DisableOpacityConverter(double enabledOpacity, double disabledOpacity)
        {
            _enabledOpacity = enabledOpacity;
            _disabledOpacity = disabledOpacity;
        }

        /// <summary>
        /// Only a boxed true gives the enabled opacity; with (1, 0.5), both false and null give
        /// 0.5.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
            => value is bool isEnabled && isEnabled ? _enabledOpacity : _disabledOpacity;

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
            => throw new NotSupportedException();
    }
}
