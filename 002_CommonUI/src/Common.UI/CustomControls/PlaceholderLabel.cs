/*
 * A label with one extra bindable property, a placeholder colour that defaults to Color.Default;
 * it adds no behaviour of its own.
 */
using Common.Helpers;
using Xamarin.Forms;

namespace Common.UI.CustomControls
{
    public class PlaceholderLabel : Label
    {
        public static readonly BindableProperty PlaceholderColorProperty = BindingHelper.Create<PlaceholderLabel, Color>(nameof(PlaceholderColor), Color.Default);

        public Color PlaceholderColor { get => (Color)GetValue(PlaceholderColorProperty); set => SetValue(PlaceholderColorProperty, value); }
    }
}
