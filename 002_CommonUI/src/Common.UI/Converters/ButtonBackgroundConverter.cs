/*
 * Maps a loading flag to a background colour from the app resources; converting back always
 * throws.
 */
using System;
using System.Globalization;
using Common.Resources;
using Xamarin.Forms;

namespace Common.UI.Converters
{
    /// <summary>
    ///  The log-in button's colour: grey while a log in runs.
    /// </summary>
    public class ButtonBackgroundConverter : IValueConverter
    {
        /// <summary>
        /// Only a boxed true gives the cancel colour; false, null or a non-bool gives the log-in
        /// button colour.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
            => value is bool isLoading && isLoading ? AppResources.Colors.CancelButtonBackground : AppResources.Styles.LoginButton.Background;

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
            => throw new NotSupportedException();
    }
}
