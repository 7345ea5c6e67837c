/*
 * Maps a boolean flag to an image loaded from a file: true gives the "filter_custom" icon and
 * false gives the "filter_default" icon.
 */
using Common.UI.Converters;
using Xamarin.Forms;

namespace RealTime.Infrastructure.Converters
{
    public class FilterIconConverter : BaseValueConverter<bool, ImageSource>
    {
        public override ImageSource Convert(bool value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return ImageSource.FromFile($"filter_{(value ? "custom" : "default")}");
        }
    }
}
