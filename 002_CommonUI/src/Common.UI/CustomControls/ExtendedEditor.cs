/*
 * Extends Editor with bindable border, shape, font, line-count, corner and disabled-colour values
 * that this class only stores for whatever reads them. Every property is a thin wrapper over its
 * BindableProperty, so bindings, styles and code setters all go through the same store.
 */
using Common.Helpers;
using Common.UI.Enums;
using Xamarin.Forms;

namespace Common.UI.CustomControls
{
    public class ExtendedEditor : Editor
    {
        public static readonly BindableProperty UseAndroidCustomShapeProperty = BindingHelper.Create<ExtendedEditor, bool>(nameof(UseAndroidCustomShape));
        public static readonly BindableProperty BorderColorProperty = BindingHelper.Create<ExtendedEditor, Color>(nameof(BorderColor), Color.Default);
        public static readonly BindableProperty BorderWidthProperty = BindingHelper.Create<ExtendedEditor, double>(nameof(BorderWidth));
        public static readonly BindableProperty FontProperty = BindingHelper.Create<ExtendedEditor, Font>(nameof(Font));
        /// <summary>
        /// Nullable, so null can stand for no partial border side being chosen, distinct from any
        /// Sides value.
        /// </summary>
        public static readonly BindableProperty PartialBorderSideProperty = BindingHelper.Create<ExtendedEditor, Sides?>(nameof(PartialBorderSide));
        /// <summary>
        /// MaxLines and MaxVisibleLines are separate ints created with no default argument; nothing
        /// in this class keeps one within the other.
        /// </summary>
        public static readonly BindableProperty MaxLinesProperty = BindingHelper.Create<ExtendedEditor, int>(nameof(MaxLines));
        public static readonly BindableProperty MaxVisibleLinesProperty = BindingHelper.Create<ExtendedEditor, int>(nameof(MaxVisibleLines));
        /// <summary>
        /// Color? rather than Color: null means no disabled colour was set, whereas BorderColor
        /// uses Color.Default as its unset marker.
        /// </summary>
        public static readonly BindableProperty DisabledTextColorProperty = BindingHelper.Create<ExtendedEditor, Color?>(nameof(DisabledTextColor));
        public static readonly BindableProperty DisabledBackgroundColorProperty = BindingHelper.Create<ExtendedEditor, Color?>(nameof(DisabledBackgroundColor));
        /// <summary>
        /// A float, unlike the double BorderWidth, so the unboxing cast in the getter needs a float
        /// value stored.
        /// </summary>
        public static readonly BindableProperty CornerRadiusProperty = BindingHelper.Create<ExtendedEditor, float>(nameof(CornerRadius));

        public bool UseAndroidCustomShape { get => (bool)GetValue(UseAndroidCustomShapeProperty); set => SetValue(UseAndroidCustomShapeProperty, value); }

        public Color BorderColor { get => (Color)GetValue(BorderColorProperty); set => SetValue(BorderColorProperty, value); }

        public double BorderWidth { get => (double)GetValue(BorderWidthProperty); set => SetValue(BorderWidthProperty, value); }

        public Font Font { get => (Font)GetValue(FontProperty); set => SetValue(FontProperty, value); }

        public Sides? PartialBorderSide { get => (Sides?)GetValue(PartialBorderSideProperty); set => SetValue(PartialBorderSideProperty, value); }

        public int MaxLines { get => (int)GetValue(MaxLinesProperty); set => SetValue(MaxLinesProperty, value); }

        public int MaxVisibleLines { get => (int)GetValue(MaxVisibleLinesProperty); set => SetValue(MaxVisibleLinesProperty, value); }

        public Color? DisabledTextColor { get => (Color?)GetValue(DisabledTextColorProperty); set => SetValue(DisabledTextColorProperty, value); }

        public Color? DisabledBackgroundColor { get => (Color?)GetValue(DisabledBackgroundColorProperty); set => SetValue(DisabledBackgroundColorProperty, value); }

        public float CornerRadius { get => (float)GetValue(CornerRadiusProperty); set => SetValue(CornerRadiusProperty, value); }
    }
}
