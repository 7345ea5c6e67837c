/*
 * Keeps a toggle's checked state as a bindable property that binds two-way by default; OnTintColor
 * is a plain property, so it cannot be a binding target.
 */
using Common.Helpers;
using Xamarin.Forms;

namespace Common.UI.CustomControls
{
    /// <summary>
    ///  A check box.
    /// </summary>
    public class ToggleControl : View
    {
        public static readonly BindableProperty CheckedProperty = BindingHelper.Create<ToggleControl, bool>(nameof(Checked), defaultBindingMode: BindingMode.TwoWay);

        public bool Checked
        {
            get => (bool)GetValue(CheckedProperty);
            set => SetValue(CheckedProperty, value);
        }

        public Color OnTintColor { get; set; }
    }
}
