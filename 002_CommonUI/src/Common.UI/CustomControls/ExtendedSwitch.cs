using Common.Helpers;
using Xamarin.Forms;

namespace Common.UI.CustomControls
{
    /// <summary>
    ///  The app's switch, tinted with <see cref="OnTintColor"/> when on.
    /// </summary>
    public class ExtendedSwitch : Switch
    {
        public static readonly BindableProperty OnTintColorProperty = BindingHelper.Create<ExtendedSwitch, Color>(nameof(OnTintColor), Color.Default);

        public Color OnTintColor { get => (Color)GetValue(OnTintColorProperty); set => SetValue(OnTintColorProperty, value); }
    }
}
