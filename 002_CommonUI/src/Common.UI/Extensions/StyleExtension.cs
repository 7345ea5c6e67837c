/*
 * Copies values from the app's style resource objects onto Forms controls, with one SetStyle
 * overload per control type. Most overloads throw ArgumentNullException for a null control or
 * style before touching anything. Several overloads treat some values as "not set" and skip them:
 * Color.Default for colors, zero or less for width and height requests, and -1 or less for border
 * width and corner radius. Fonts go through each control's SetFont helper. The ExtendedButton and
 * PlaceholderLabel overloads layer extra values over the Button and Label overloads.
 */
using System;
using Common.Helpers;
using Common.Resources;
using Common.UI.CustomContorls;
using Common.UI.CustomControls;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.AndroidSpecific;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using BoxView = Xamarin.Forms.BoxView;

namespace Common.UI.Extensions
{
    public static class StyleExtensions
    {
        /// <summary>
        /// Colors are copied unconditionally here, so a Color.Default in the style resets the span
        /// rather than being skipped.
        /// </summary>
        public static void SetStyle(this Span span, AppResources.DefaultStyle style)
        {
            if (span is null)
            {
                throw new ArgumentNullException(nameof(span));
            }

            if (style is null)
            {
                throw new ArgumentNullException(nameof(style));
            }

            span.TextColor = style.Text;
            span.BackgroundColor = style.Background;

            span.SetFont(style);
        }


        public static void SetStyle(this Frame frame, AppResources.FrameStyle style)
        {
            if (frame is null)
            {
                throw new ArgumentNullException(nameof(frame));
            }

            if (style is null)
            {
                throw new ArgumentNullException(nameof(style));
            }

            frame.BackgroundColor = style.Background;
            frame.BorderColor = style.BorderColor;
            frame.CornerRadius = style.CornerRadius;

            // Shadow is platform-specific: Android uses ShadowOffset as elevation, iOS draws a
            // black 0.7-opacity shadow shifted down by ShadowOffset with half that as blur radius,
            // e.g. 4 gives offset (0,4) and radius 2.
            frame.On<Android>().SetElevation(style.ShadowOffset);
            frame.On<iOS>().SetIsShadowEnabled(true).SetShadowColor(Color.Black).SetShadowOpacity(0.7)
                .SetShadowOffset(new Size(0, style.ShadowOffset)).SetShadowRadius(style.ShadowOffset / 2);
        }



        public static void SetStyle(this ExtendedButton button, AppResources.ExtendedButtonStyle style)
        {
            if (style is null)
            {
                throw new ArgumentNullException(nameof(style));
            }

            if (button is null)
            {
                throw new ArgumentNullException(nameof(button));
            }

            // Applies the shared Button properties first, so the extended values below can add to
            // or override them.
            button.SetStyle((AppResources.ButtonStyle)style);

            // Each extended value is only copied when set: a positive radius, a true flag, and a
            // color that differs from a default-constructed Color; otherwise the button keeps its
            // current value.
            if (style.CustomCornerRadius > 0)
            {
                button.CustomCornerRadius = style.CustomCornerRadius;
            }

            if (style.UseCustomDisableTextColor)
            {
                button.UseCustomDisableTextColor = style.UseCustomDisableTextColor;
            }

            if (style.DisableTextColor != new Color())
            {
                button.DisableTextColor = style.DisableTextColor;
            }
        }


        public static void SetStyle(this Button button, AppResources.ButtonStyle style)
        {
            if (style is null)
            {
                throw new ArgumentNullException(nameof(style));
            }

            if (button is null)
            {
                throw new ArgumentNullException(nameof(button));
            }

            // Color.Default marks a color left unset in the style, so the button keeps its own
            // color.
            if (style.Background != Color.Default)
            {
                button.BackgroundColor = style.Background;
            }

            if (style.Text != Color.Default)
            {
                button.TextColor = style.Text;
            }

            if (style.BorderColor != Color.Default)
            {
                button.BorderColor = style.BorderColor;
            }

            button.SetFont(style);

            if (style.WidthRequest > 0)
            {
                button.WidthRequest = style.WidthRequest;
            }

            if (style.HeightRequest > 0)
            {
                button.HeightRequest = style.HeightRequest;
            }

            // Unlike sizes, zero is accepted for border width and corner radius; only -1 or below
            // is skipped, e.g. BorderWidth 0 sets a zero-width border.
            if (style.BorderWidth > -1)
            {
                button.BorderWidth = style.BorderWidth;
            }

            if (style.CornerRadius > -1)
            {
                button.CornerRadius = style.CornerRadius;
            }

            // The image file name is resolved through ImageSourceHelper before building the
            // source; a null or empty path leaves ImageSource unchanged.
            if (!string.IsNullOrEmpty(style.ImagePath))
            {
                button.ImageSource = new FileImageSource { File = ImageSourceHelper.GetImagePath(style.ImagePath) };
            }
        }



        /// <summary>
        /// Returns the same label so the call can be chained; the PlaceholderLabel overload reuses
        /// it.
        /// </summary>
        public static Label SetStyle(this Label label, AppResources.LabelStyle style)
        {
            if (style is null)
            {
                throw new ArgumentNullException(nameof(style));
            }

            if (label is null)
            {
                throw new ArgumentNullException(nameof(label));
            }

            if (style.Background != Color.Default)
            {
                label.BackgroundColor = style.Background;
            }

            if (style.Text != Color.Default)
            {
                label.TextColor = style.Text;
            }

            label.SetFont(style);
            if (style.WidthRequest > 0)
            {
                label.WidthRequest = style.WidthRequest;
            }

            if (style.HeightRequest > 0)
            {
                label.HeightRequest = style.HeightRequest;
            }

            return label;
        }

        public static void SetStyle(this ExtendedEntry entry, AppResources.LabelStyle style)
        {
            if (style is null)
            {
                throw new ArgumentNullException(nameof(style));
            }

            if (entry is null)
            {
                throw new ArgumentNullException(nameof(entry));
            }

            // With the Android custom shape, the style background colors the shape and the entry
            // itself is made transparent, so the background is carried by the shape; elsewhere the
            // background is applied directly.
            if (Device.RuntimePlatform == Device.Android && entry.UseAndroidCustomShape)
            {
                entry.BackgroundColor = Color.Transparent;
                entry.AndroidShapeColor = style.Background;
            }
            else
            {
                entry.BackgroundColor = style.Background;
            }
            // Border, text and placeholder colors are copied even when they are Color.Default,
            // unlike the Button and Label overloads.
            entry.BorderColor = style.BorderColor;
            entry.TextColor = style.Text;
            entry.PlaceholderColor = style.PlaceHolderColor;

            entry.SetFont(style);

            if (style.WidthRequest > 0)
            {
                entry.WidthRequest = style.WidthRequest;
            }

            if (style.HeightRequest > 0)
            {
                entry.HeightRequest = style.HeightRequest;
            }
        }


        /// <summary>
        /// The cast makes the call resolve to the Label overload instead of this one, which would
        /// otherwise call itself; that overload also performs the null checks. Text color is then
        /// set again unconditionally, along with the placeholder color.
        /// </summary>
        public static void SetStyle(this PlaceholderLabel label, AppResources.LabelStyle style)
        {
            ((Label)label).SetStyle(style);
            label.TextColor = style.Text;
            label.PlaceholderColor = style.PlaceHolderColor;
        }

        public static void SetStyle(this ExtendedEditor editor, AppResources.LabelStyle style)
        {
            if (style is null)
            {
                throw new ArgumentNullException(nameof(style));
            }

            if (editor is null)
            {
                throw new ArgumentNullException(nameof(editor));
            }

            // The background is transparent only on Android when the editor uses its custom shape;
            // otherwise the style background is used.
            editor.BackgroundColor = editor is ExtendedEditor customEditor && customEditor.UseAndroidCustomShape && Device.RuntimePlatform == Device.Android ? Color.Transparent 
                : style.Background;
            editor.BorderColor = style.BorderColor;
            editor.TextColor = style.Text;
            editor.PlaceholderColor = style.PlaceHolderColor;
            // Font is set from the style's font name and size before SetFont runs with the same
            // style.
            editor.Font = FontExtensions.GetFont(style.Font, style.FontSize);
            editor.SetFont(style);
            if (style.WidthRequest > 0)
            {
                editor.WidthRequest = style.WidthRequest;
            }

            if (style.HeightRequest > 0)
            {
                editor.HeightRequest = style.HeightRequest;
            }
        }

        public static void SetStyle(this ExtendedDatePicker picker, AppResources.LabelStyle style)
        {
            if (style is null)
            {
                throw new ArgumentNullException(nameof(style));
            }

            if (picker is null)
            {
                throw new ArgumentNullException(nameof(picker));
            }

            picker.TextColor = style.Text;
            // On Android the picker background is always transparent, whatever the style says;
            // only other platforms use style.Background.
            picker.BackgroundColor = Device.RuntimePlatform == Device.Android ? Color.Transparent : style.Background;
            picker.BorderColor = style.BorderColor;

            picker.SetFont(style);
        }



        public static void SetStyle(this ExtendedPicker picker, AppResources.PickerStyle style)
        {
            if (style is null)
            {
                throw new ArgumentNullException(nameof(style));
            }

            if (picker is null)
            {
                throw new ArgumentNullException(nameof(picker));
            }

            picker.BackgroundColor = style.Background;
            // The title uses the text color, a separate disabled color, and a font built from the
            // style's font name and size.
            picker.TitleColor = style.Text;
            picker.DisableTitleColor = style.DisableTextColor;
            picker.TitleFont = FontExtensions.GetFont(style.Font, style.FontSize);
            picker.BorderColor = style.BorderColor;

            picker.SetFont(style);

            if (style.WidthRequest > 0)
            {
                picker.WidthRequest = style.WidthRequest;
            }

            if (style.HeightRequest > 0)
            {
                picker.HeightRequest = style.HeightRequest;
            }
        }



        public static void SetStyle(this ExtendedSearchBar searchBar, AppResources.SearchBarStyle style)
        {
            if (style is null)
            {
                throw new ArgumentNullException(nameof(style));
            }

            if (searchBar is null)
            {
                throw new ArgumentNullException(nameof(searchBar));
            }

            // Colors, corner radius, placeholder text and margin are copied without any "not set"
            // check; only HeightRequest is guarded.
            searchBar.TextColor = style.Text;
            searchBar.BackgroundColor = style.Background;
            searchBar.BorderColor = style.BorderColor;
            searchBar.CornerRadius = style.CornerRadius;


            if (style.HeightRequest > 0)
            {
                searchBar.HeightRequest = style.HeightRequest;
            }

            searchBar.Placeholder = style.Placeholder;
            searchBar.PlaceholderColor = style.PlaceHolderColor;

            searchBar.LayoutBackgroundColor = style.LayoutBackground;
            searchBar.CancelButtonColor = style.CancelButton;

            searchBar.SetFont(style);
            
            searchBar.Margin = style.Margin;
        }
    }
}
