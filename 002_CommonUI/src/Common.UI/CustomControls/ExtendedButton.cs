/*
 * Extends Button with bindable corner radius, disabled text colour, long-tap command state, text
 * alignment, image insets, subview order and font padding, plus an attached drawable-padding
 * value. The class only stores these; no code here runs LongTapCommand or reads any of the values.
 */
using System.Windows.Input;
using Common.Helpers;
using Common.UI.Enums;
using Xamarin.Forms;

namespace Common.UI.CustomControls
{
    /// <summary>
    ///  A button with a long-tap command and custom corners, insets and disabled colours.
    /// </summary>
    public class ExtendedButton : Button
    {
        public static readonly BindableProperty CustomCornerRadiusProperty = BindingHelper.Create<ExtendedButton, double>(nameof(CustomCornerRadius));
        public static readonly BindableProperty UseCustomDisableTextColorProperty = BindingHelper.Create<ExtendedButton, bool>(nameof(UseCustomDisableTextColor));
        public static readonly BindableProperty DisableTextColorProperty = BindingHelper.Create<ExtendedButton, Color>(nameof(DisableTextColor), Color.Default);
        /// <summary>
        /// LongTapCommand, its parameter and LongTapState are stored only; CanExecute and Execute
        /// are never called in this class.
        /// </summary>
        public static readonly BindableProperty LongTapCommandProperty = BindingHelper.Create<ExtendedButton, ICommand>(nameof(LongTapCommand));
        public static readonly BindableProperty LongTapCommandParameterProperty = BindingHelper.Create<ExtendedButton, object>(nameof(LongTapCommandParameter));
        public static readonly BindableProperty LongTapStateProperty = BindingHelper.Create<ExtendedButton, LongTapState>(nameof(LongTapState));
        /// <summary>
        /// TextAlignment.Center is passed explicitly because default(TextAlignment) is Start, the
        /// enum's zero value.
        /// </summary>
        public static readonly BindableProperty HorizontalTextAlignmentProperty = BindingHelper.Create<ExtendedButton, TextAlignment>(nameof(HorizontalTextAlignment), TextAlignment.Center);
        public static readonly BindableProperty ImageInsetsProperty = BindingHelper.Create<ExtendedButton, Thickness>(nameof(ImageInsets));
        public static readonly BindableProperty ShouldReverseSubviewsProperty = BindingHelper.Create<ExtendedButton, bool>(nameof(ShouldReverseSubviews));
        /// <summary>
        /// The one attached property: made with CreateAttached so it can be set on any
        /// BindableObject through the static Get and Set methods, not only on buttons. The default
        /// is 0d because the default value must be a double; an int 0 would fail the type check
        /// when the property is created.
        /// </summary>
        public static readonly BindableProperty CompoundDrawablePaddingProperty = BindableProperty.CreateAttached("CompoundDrawablePadding", typeof(double), typeof(ExtendedButton), 0d);
        /// <summary>
        /// IncludeFontPadding passes true, so unlike the other flags it starts on.
        /// </summary>
        public static readonly BindableProperty IncludeFontPaddingProperty = BindingHelper.Create<ExtendedButton, bool>(nameof(IncludeFontPadding), true);

        public ExtendedButton()
        {
        }

        public static double GetCompoundDrawablePadding(BindableObject view) => (double)view.GetValue(CompoundDrawablePaddingProperty);

        public static void SetCompoundDrawablePadding(BindableObject view, double padding) => view.SetValue(CompoundDrawablePaddingProperty, padding);

        /// <summary>
        /// The parameter shares the property's name, so this. is needed to reach AutomationId.
        /// </summary>
        public ExtendedButton(string AutomationId)
        {
            this.AutomationId = AutomationId;
        }

        /// <summary>
        /// The custom corner and disabled-colour properties sit beside Button's own CornerRadius
        /// and TextColor; setting them does not change those.
        /// </summary>
        public double CustomCornerRadius { get => (double)GetValue(CustomCornerRadiusProperty); set => SetValue(CustomCornerRadiusProperty, value); }

        /// <summary>
        /// UseCustomDisableTextColor and DisableTextColor are separate; this class does not require
        /// the flag when the colour is set.
        /// </summary>
        public bool UseCustomDisableTextColor { get => (bool)GetValue(UseCustomDisableTextColorProperty); set => SetValue(UseCustomDisableTextColorProperty, value); }

        public Color DisableTextColor { get => (Color)GetValue(DisableTextColorProperty); set => SetValue(DisableTextColorProperty, value); }

        public ICommand LongTapCommand { get => (ICommand)GetValue(LongTapCommandProperty); set => SetValue(LongTapCommandProperty, value); }

        public object LongTapCommandParameter { get => GetValue(LongTapCommandParameterProperty); set => SetValue(LongTapCommandParameterProperty, value); }

        public LongTapState LongTapState { get => (LongTapState)GetValue(LongTapStateProperty); set => SetValue(LongTapStateProperty, value); }

        public TextAlignment HorizontalTextAlignment { get => (TextAlignment)GetValue(HorizontalTextAlignmentProperty); set => SetValue(HorizontalTextAlignmentProperty, value); }

        public Thickness ImageInsets { get => (Thickness)GetValue(ImageInsetsProperty); set => SetValue(ImageInsetsProperty, value); }

        public bool ShouldReverseSubviews { get => (bool)GetValue(ShouldReverseSubviewsProperty); set => SetValue(ShouldReverseSubviewsProperty, value); }

        public bool IncludeFontPadding { get => (bool)GetValue(IncludeFontPaddingProperty); set => SetValue(IncludeFontPaddingProperty, value); }
    }
}
