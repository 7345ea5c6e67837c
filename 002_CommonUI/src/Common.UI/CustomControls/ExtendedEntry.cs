/*
 * Extends Entry with bindable icon, padding, border, shape, keyboard, validator, disabled-colour,
 * alignment, selection and focus values. Each property only wraps GetValue and SetValue on its
 * BindableProperty; this class reads none of them itself, so any effect depends on code that reads
 * these properties.
 */
using Common.Helpers;
using Common.UI.Validators;
using Xamarin.Forms;

namespace Common.UI.CustomControls
{
    /// <summary>
    ///  An entry with an icon, a border, padding and an optional custom keyboard.
    /// </summary>
    public class ExtendedEntry : Entry
    {
        public static readonly BindableProperty ImageSourceProperty = BindingHelper.Create<ExtendedEntry, ImageSource>(nameof(ImageSource));
        /// <summary>
        /// UseCustomPadding and Padding are stored independently; setting Padding does not turn the
        /// flag on.
        /// </summary>
        public static readonly BindableProperty UseCustomPaddingProperty = BindingHelper.Create<ExtendedEntry, bool>(nameof(UseCustomPadding));
        public static readonly BindableProperty PaddingProperty = BindingHelper.Create<ExtendedEntry, Thickness>(nameof(Padding));
        public static readonly BindableProperty BorderWidthProperty = BindingHelper.Create<ExtendedEntry, double>(nameof(BorderWidth));
        /// <summary>
        /// BorderCornerRadius is a float while BorderWidth is a double, and the getters' unboxing
        /// casts need exactly those types stored.
        /// </summary>
        public static readonly BindableProperty BorderCornerRadiusProperty = BindingHelper.Create<ExtendedEntry, float>(nameof(BorderCornerRadius));
        /// <summary>
        /// Color.Default is passed as the starting value for the colour properties here, so they
        /// read back as Color.Default until set.
        /// </summary>
        public static readonly BindableProperty BorderColorProperty = BindingHelper.Create<ExtendedEntry, Color>(nameof(BorderColor), Color.Default);
        public static readonly BindableProperty UseAndroidCustomShapeProperty = BindingHelper.Create<ExtendedEntry, bool>(nameof(UseAndroidCustomShape));
        public static readonly BindableProperty AndroidShapeColorProperty = BindingHelper.Create<ExtendedEntry, Color>(nameof(AndroidShapeColor), Color.Default);
        /// <summary>
        /// SymbolEntered is a plain string property; nothing here clears it or connects it to Text.
        /// </summary>
        public static readonly BindableProperty SymbolEnteredProperty = BindingHelper.Create<ExtendedEntry, string>(nameof(SymbolEntered));
        /// <summary>
        /// HasCustomKeyboard only stores a flag; this class does not change Keyboard when it is
        /// set.
        /// </summary>
        public static readonly BindableProperty HasCustomKeyboardProperty = BindingHelper.Create<ExtendedEntry, bool>(nameof(HasCustomKeyboard));
        /// <summary>
        /// Holds an EntryInputValidator; this class never calls it, so Text is not checked here.
        /// </summary>
        public static readonly BindableProperty ValidatorProperty = BindingHelper.Create<ExtendedEntry, EntryInputValidator>(nameof(Validator));
        /// <summary>
        /// The field is spelled DisabledBackgroudColorProperty but registers the name
        /// DisabledBackgroundColor, so code must use the field as spelled while the name string
        /// matches the CLR property; null means no disabled background was set.
        /// </summary>
        public static readonly BindableProperty DisabledBackgroudColorProperty = BindingHelper.Create<ExtendedEntry, Color?>(nameof(DisabledBackgroundColor));
        /// <summary>
        /// DisableTextColor is a plain Color with Color.Default, unlike the nullable
        /// DisabledBackgroundColor, so the two mark an unset value differently.
        /// </summary>
        public static readonly BindableProperty DisableTextColorProperty = BindingHelper.Create<ExtendedEntry, Color>(nameof(DisableTextColor), Color.Default);
        /// <summary>
        /// XAlign is a separate property from Entry's own HorizontalTextAlignment; setting it does
        /// not change that one in this class.
        /// </summary>
        public static readonly BindableProperty XAlignProperty = BindingHelper.Create<ExtendedEntry, TextAlignment>(nameof(XAlign));
        public static readonly BindableProperty IsSelectedTextProperty = BindingHelper.Create<ExtendedEntry, bool>(nameof(IsSelectedText));
        /// <summary>
        /// Both flags are stored only; nothing in this class selects text or handles focus.
        /// </summary>
        public static readonly BindableProperty IsSpecialNativeFocusHandlingNeededProperty = BindingHelper.Create<ExtendedEntry, bool>(nameof(IsSpecialNativeFocusHandlingNeeded));

        public ImageSource ImageSource { get => (ImageSource)GetValue(ImageSourceProperty); set => SetValue(ImageSourceProperty, value); }

        public bool UseCustomPadding { get => (bool)GetValue(UseCustomPaddingProperty); set => SetValue(UseCustomPaddingProperty, value); }

        public Thickness Padding { get => (Thickness)GetValue(PaddingProperty); set => SetValue(PaddingProperty, value); }

        public double BorderWidth { get => (double)GetValue(BorderWidthProperty); set => SetValue(BorderWidthProperty, value); }

        public float BorderCornerRadius { get => (float)GetValue(BorderCornerRadiusProperty); set => SetValue(BorderCornerRadiusProperty, value); }

        public Color BorderColor { get => (Color)GetValue(BorderColorProperty); set => SetValue(BorderColorProperty, value); }

        public bool UseAndroidCustomShape { get => (bool)GetValue(UseAndroidCustomShapeProperty); set => SetValue(UseAndroidCustomShapeProperty, value); }

        public Color AndroidShapeColor { get => (Color)GetValue(AndroidShapeColorProperty); set => SetValue(AndroidShapeColorProperty, value); }

        public string SymbolEntered { get => (string)GetValue(SymbolEnteredProperty); set => SetValue(SymbolEnteredProperty, value); }

        public bool HasCustomKeyboard { get => (bool)GetValue(HasCustomKeyboardProperty); set => SetValue(HasCustomKeyboardProperty, value); }

        public EntryInputValidator Validator { get => (EntryInputValidator)GetValue(ValidatorProperty); set => SetValue(ValidatorProperty, value); }

        public Color? DisabledBackgroundColor { get => (Color?)GetValue(DisabledBackgroudColorProperty); set => SetValue(DisabledBackgroudColorProperty, value); }

        public Color DisableTextColor { get => (Color)GetValue(DisableTextColorProperty); set => SetValue(DisableTextColorProperty, value); }

        public TextAlignment XAlign { get => (TextAlignment)GetValue(XAlignProperty); set => SetValue(XAlignProperty, value); }

        public bool IsSelectedText { get => (bool)GetValue(IsSelectedTextProperty); set => SetValue(IsSelectedTextProperty, value); }

        public bool IsSpecialNativeFocusHandlingNeeded { get => (bool)GetValue(IsSpecialNativeFocusHandlingNeededProperty); set => SetValue(IsSpecialNativeFocusHandlingNeededProperty, value); }
    }
}
