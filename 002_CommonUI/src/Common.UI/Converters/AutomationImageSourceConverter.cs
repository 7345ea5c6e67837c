using System;
using System.Globalization;
using Xamarin.Forms;

namespace Common.UI.Converters
{
    /// <summary>
    ///  Turns an image source into an automation id: the prefix and the image's file name.
    /// </summary>
    public class AutomationImageSourceConverter : BaseValueConverter<object, string>
    {
        private readonly string _namePrefix;

        public AutomationImageSourceConverter(string namePrefix)
        {
            _namePrefix = namePrefix;
        }

        public override string Convert(object value, Type targetType, object parameter, CultureInfo culture)
            => $"{_namePrefix}_{(value as FileImageSource)?.File ?? value}";
    }
}
