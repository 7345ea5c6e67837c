/*
 * Adds bindable title and item fonts, a disabled title colour, a border and a text alignment to
 * Picker; the class only stores them.
 */
using Common.Helpers;
using Xamarin.Forms;

namespace Common.UI.CustomControls
{
    public class ExtendedPicker : Picker
    {
        /// <summary>
        /// DisableTitleColor and BorderColor are created with Color.Default, so they read back as
        /// that until set.
        /// </summary>
        public static readonly BindableProperty DisableTitleColorProperty = BindingHelper.Create<ExtendedPicker, Color>(nameof(DisableTitleColor), Color.Default);
        /// <summary>
        /// TitleFont and Font are separate Font values; neither is tied to Picker's own font
        /// properties in this class.
        /// </summary>
        public static readonly BindableProperty TitleFontProperty = BindingHelper.Create<ExtendedPicker, Font>(nameof(TitleFont));
        public static readonly BindableProperty FontProperty = BindingHelper.Create<ExtendedPicker, Font>(nameof(Font));
        public static readonly BindableProperty BorderColorProperty = BindingHelper.Create<ExtendedPicker, Color>(nameof(BorderColor), Color.Default);
        public static readonly BindableProperty BorderWidthProperty = BindingHelper.Create<ExtendedPicker, double>(nameof(BorderWidth));
        /// <summary>
        /// XAlign is its own property; setting it does not change Picker's other alignment settings
        /// here.
        /// </summary>
        public static readonly BindableProperty XAlignProperty = BindingHelper.Create<ExtendedPicker, TextAlignment>(nameof(XAlign));

        public Color DisableTitleColor { get => (Color)GetValue(DisableTitleColorProperty); set => SetValue(DisableTitleColorProperty, value); }

        public Font TitleFont { get => (Font)GetValue(TitleFontProperty); set => SetValue(TitleFontProperty, value); }

        public Font Font { get => (Font)GetValue(FontProperty); set => SetValue(FontProperty, value); }

        public Color BorderColor { get => (Color)GetValue(BorderColorProperty); set => SetValue(BorderColorProperty, value); }

        public double BorderWidth { get => (double)GetValue(BorderWidthProperty); set => SetValue(BorderWidthProperty, value); }

        public TextAlignment XAlign { get => (TextAlignment)GetValue(XAlignProperty); set => SetValue(XAlignProperty, value); }
    }
}
