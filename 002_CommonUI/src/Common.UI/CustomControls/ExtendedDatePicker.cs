/*
 * Adds a bindable border colour, created with Color.Default, and a date-format string to
 * DatePicker; the class only stores them.
 */
using Common.Helpers;
using Xamarin.Forms;

namespace Common.UI.CustomControls
{
    public class ExtendedDatePicker : DatePicker
    {
        public static readonly BindableProperty BorderColorProperty = BindingHelper.Create<ExtendedDatePicker, Color>(nameof(BorderColor), Color.Default);
        public static readonly BindableProperty DateFormatProperty = BindingHelper.Create<ExtendedDatePicker, string>(nameof(DateFormat));

        public Color BorderColor { get => (Color)GetValue(BorderColorProperty); set => SetValue(BorderColorProperty, value); }

        /// <summary>
        /// Separate from DatePicker.Format; setting one here does not change the other in this
        /// class.
        /// </summary>
        public string DateFormat { get => (string)GetValue(DateFormatProperty); set => SetValue(DateFormatProperty, value); }
    }
}
