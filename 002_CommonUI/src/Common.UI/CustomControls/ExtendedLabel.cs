/*
 * Lets a label take one of the app's LabelStyle values, applied through SetStyle whenever the
 * value changes, and adds underline, clickable and truncation flags that are only stored here.
 */
using Common.Helpers;
using Common.Resources;
using Common.UI.Extensions;
using Xamarin.Forms;

namespace Common.UI.CustomControls
{
    /// <summary>
    ///  A label styled by the app's label styles.
    /// </summary>
    public class ExtendedLabel : Label
    {
        /// <summary>
        /// Declared with new, so it hides Label.StyleProperty; code holding the label as a Label
        /// still reaches the base Style, a separate property.
        /// </summary>
        public static new readonly BindableProperty StyleProperty =
            BindingHelper.Create<ExtendedLabel, AppResources.LabelStyle>(nameof(Style), null, OnStyleChanged);

        public static readonly BindableProperty UnderlinedProperty = BindingHelper.Create<ExtendedLabel, bool>(nameof(Underlined));

        public static readonly BindableProperty ClickableProperty = BindingHelper.Create<ExtendedLabel, bool>(nameof(Clickable));

        public static readonly BindableProperty IsTruncatedProperty = BindingHelper.Create<ExtendedLabel, bool>(nameof(IsTruncated));

        public ExtendedLabel()
        {
        }

        public ExtendedLabel(string AutomationId)
        {
            // The parameter shadows the property, so this. is needed; without it the parameter
            // would assign itself.
            this.AutomationId = AutomationId;
        }

        public new AppResources.LabelStyle Style
        {
            get => (AppResources.LabelStyle)GetValue(StyleProperty);
            set => SetValue(StyleProperty, value);
        }

        public bool Underlined
        {
            get => (bool)GetValue(UnderlinedProperty);
            set => SetValue(UnderlinedProperty, value);
        }

        public bool Clickable
        {
            get => (bool)GetValue(ClickableProperty);
            set => SetValue(ClickableProperty, value);
        }

        public bool IsTruncated
        {
            get => (bool)GetValue(IsTruncatedProperty);
            set => SetValue(IsTruncatedProperty, value);
        }

        private static void OnStyleChanged(BindableObject bindable, object oldValue, object newValue)
        {
            // Null fails the pattern, so clearing Style leaves the last applied look in place.
            if (newValue is AppResources.LabelStyle style)
            {
                ((Label)bindable).SetStyle(style);
            }
        }
    }
}
