/*
 * Extends SearchBar with a bindable cancel command, search and cancel icons and colours, border
 * and corner values, a layout background and a cancel-button switch, plus attached padding and iOS
 * tint and cursor colours. CancelOnFocusExtendedSearchBarBehavior reads CancelCommand and Text
 * when the bar loses focus, running the command only for empty text and when CanExecute(null)
 * returns true.
 */
using System.Windows.Input;
using Common.Helpers;
using Xamarin.Forms;

namespace Common.UI.CustomControls
{
    /// <summary>
    ///  A search bar with its own icons, colours and a cancel command.
    /// </summary>
    public class ExtendedSearchBar : SearchBar
    {
        /// <summary>
        /// Null is allowed: the behaviour checks it with ?. before calling CanExecute.
        /// </summary>
        public static readonly BindableProperty CancelCommandProperty = BindingHelper.Create<ExtendedSearchBar, ICommand>(nameof(CancelCommand));
        public static readonly BindableProperty SearchIconProperty = BindingHelper.Create<ExtendedSearchBar, ImageSource>(nameof(SearchIcon));
        public static readonly BindableProperty CancelIconProperty = BindingHelper.Create<ExtendedSearchBar, ImageSource>(nameof(CancelIcon));
        /// <summary>
        /// The colour properties here pass Color.Default, so they read back as that until set.
        /// </summary>
        public static readonly BindableProperty SearchIconColorProperty = BindingHelper.Create<ExtendedSearchBar, Color>(nameof(SearchIconColor), Color.Default);
        public static readonly BindableProperty CancelIconColorProperty = BindingHelper.Create<ExtendedSearchBar, Color>(nameof(CancelIconColor), Color.Default);
        public static readonly BindableProperty BorderColorProperty = BindingHelper.Create<ExtendedSearchBar, Color>(nameof(BorderColor), Color.Default);
        public static readonly BindableProperty BorderWidthProperty = BindingHelper.Create<ExtendedSearchBar, double>(nameof(BorderWidth));
        /// <summary>
        /// CornerRadius is an int while BorderWidth is a double; the getters' unboxing casts need
        /// exactly those types.
        /// </summary>
        public static readonly BindableProperty CornerRadiusProperty = BindingHelper.Create<ExtendedSearchBar, int>(nameof(CornerRadius));
        public static readonly BindableProperty LayoutBackgroundColorProperty = BindingHelper.Create<ExtendedSearchBar, Color>(nameof(LayoutBackgroundColor), Color.Default);
        /// <summary>
        /// ShowCancelButton passes true, so it reads true unless set false.
        /// </summary>
        public static readonly BindableProperty ShowCancelButtonProperty = BindingHelper.Create<ExtendedSearchBar, bool>(nameof(ShowCancelButton), true);
        /// <summary>
        /// Attached with default(Thickness), all zeros, so it can be set on any BindableObject
        /// through SetAndroidContentPadding and read with GetAndroidContentPadding.
        /// </summary>
        public static readonly BindableProperty AndroidContentPaddingProperty = BindableProperty.CreateAttached("AndroidContentPadding", typeof(Thickness), typeof(ExtendedSearchBar), default(Thickness));
        /// <summary>
        /// The two iOS colours are also attached and default to Color.Default; only setters exist
        /// for them in this class, so reading them needs GetValue with the property field.
        /// </summary>
        public static readonly BindableProperty iOSBarTintColorProperty = BindableProperty.CreateAttached("iOSBarTintColor", typeof(Color), typeof(ExtendedSearchBar), Color.Default);
        public static readonly BindableProperty iOSCursorColorProperty = BindableProperty.CreateAttached("iOSCursorColor", typeof(Color), typeof(ExtendedSearchBar), Color.Default);

        public ICommand CancelCommand { get => (ICommand)GetValue(CancelCommandProperty); set => SetValue(CancelCommandProperty, value); }

        public ImageSource SearchIcon { get => (ImageSource)GetValue(SearchIconProperty); set => SetValue(SearchIconProperty, value); }

        public ImageSource CancelIcon { get => (ImageSource)GetValue(CancelIconProperty); set => SetValue(CancelIconProperty, value); }

        public Color SearchIconColor { get => (Color)GetValue(SearchIconColorProperty); set => SetValue(SearchIconColorProperty, value); }

        public Color CancelIconColor { get => (Color)GetValue(CancelIconColorProperty); set => SetValue(CancelIconColorProperty, value); }

        public Color BorderColor { get => (Color)GetValue(BorderColorProperty); set => SetValue(BorderColorProperty, value); }

        public double BorderWidth { get => (double)GetValue(BorderWidthProperty); set => SetValue(BorderWidthProperty, value); }

        public int CornerRadius { get => (int)GetValue(CornerRadiusProperty); set => SetValue(CornerRadiusProperty, value); }

        public Color LayoutBackgroundColor { get => (Color)GetValue(LayoutBackgroundColorProperty); set => SetValue(LayoutBackgroundColorProperty, value); }

        public bool ShowCancelButton { get => (bool)GetValue(ShowCancelButtonProperty); set => SetValue(ShowCancelButtonProperty, value); }

        public static void SetAndroidContentPadding(BindableObject view, Thickness padding) => view.SetValue(AndroidContentPaddingProperty, padding);

        /// <summary>
        /// Unboxes to Thickness; a value stored through SetValue must be a Thickness.
        /// </summary>
        public static Thickness GetAndroidContentPadding(BindableObject view) => (Thickness)view.GetValue(AndroidContentPaddingProperty);

        /// <summary>
        /// Takes any BindableObject, so these colours can be put on views other than
        /// ExtendedSearchBar.
        /// </summary>
        public static void SetiOSBarTintColor(BindableObject view, Color color) => view.SetValue(iOSBarTintColorProperty, color);

        public static void SetiOSCursorColor(BindableObject view, Color color) => view.SetValue(iOSCursorColorProperty, color);
    }
}
