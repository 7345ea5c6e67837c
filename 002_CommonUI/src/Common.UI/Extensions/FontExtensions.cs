/*
 * Turns a style's font type and size into a family name, size and bold or italic attributes, and
 * applies them to a font element. GetFontName chooses a family name through OnPlatform, and
 * GetFont turns it into a Font. SetFont then writes the family, the size and the separately
 * derived attributes onto the element.
 */
using Common.Infrastructure.Extensions;
using Common.Resources;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using static Common.Resources.AppResources;

namespace Common.UI.Extensions
{
    internal static class FontExtensions
    {
        /// <summary>
        /// The values are assigned through SetProperty by the property names FontFamily, FontSize
        /// and FontAttributes. The attributes come from GetFontAttributes because the Font built by
        /// GetFont supplies only the family and size used here.
        /// </summary>
        public static void SetFont(this IFontElement element, DefaultStyle style)
        {
            var font = GetFont(style.Font, style.FontSize);
            element.SetProperty("FontFamily", font.FontFamily);
            element.SetProperty("FontSize", font.FontSize);
            element.SetProperty("FontAttributes", GetFontAttributes(style.Font));
        }

        public static Font GetFont(this FontType type, float size)
        {
            var font = GetFontName(type);
            // A font type outside the five named cases gets a null name, so the system font at the
            // requested size is used instead.
            if (string.IsNullOrEmpty(font))
            {
                return Font.SystemFontOfSize(size);
            }
            return Font.OfSize(font, size);
        }

        private static string GetFontName(this FontType type)
        {
            switch (type)
            {
                case FontType.Light:
                    return 
                        "HelveticaNeue-Light".OnPlatform("sans-serif-light");
                case FontType.Regular:
                    return 
                        "HelveticaNeue".OnPlatform("sans-serif");
                case FontType.Italic:
                    return 
                        "HelveticaNeue-Italic".OnPlatform("sans-serif");
                case FontType.Bold:
                    return
                        "HelveticaNeue-Bold".OnPlatform("sans-serif");
                case FontType.CondensedBold:
                    return 
                        "AvenirNextCondensed-DemiBold".OnPlatform("sans-serif");
                default:
                    return null;
            }
        }

        /// <summary>
        /// Only Italic and Bold produce attributes. Light, Regular and CondensedBold return None,
        /// so their look comes only from the family name chosen in GetFontName.
        /// </summary>
        private static FontAttributes GetFontAttributes(this FontType fontType)
        {
            switch (fontType)
            {
                case FontType.Italic:
                    return FontAttributes.Italic;
                case FontType.Bold:
                    return FontAttributes.Bold;
                default:
                    return FontAttributes.None;
            }
        }
    }
}
