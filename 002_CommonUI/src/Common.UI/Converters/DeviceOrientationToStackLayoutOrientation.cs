/*
 * Converts a page orientation into a stack layout orientation for bindings; converting back always
 * throws.
 */
using System;
using System.Globalization;
using Common.Enums;
using Common.Infrastructure.Extensions;
using Xamarin.Forms;

namespace Common.UI.Converters
{
    /// <summary>
    ///  Stacks vertically in portrait and horizontally in landscape.
    /// </summary>
    public class DeviceOrientationToStackLayoutOrientation : IValueConverter
    {
        /// <summary>
        /// A value that is not a PageOrientations, null included, counts as portrait and gives
        /// Vertical; IsPortrait decides the rest.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
            => value is PageOrientations orientation && !orientation.IsPortrait() ? StackOrientation.Horizontal : StackOrientation.Vertical;

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
            => throw new NotSupportedException();
    }
}
