/*
 * Converts a Xamarin.Forms Color, whose channels are doubles from 0 to 1, to ARGB form: an
 * eight-digit hex string or a packed 32-bit value with alpha in the top byte, e.g. opaque red
 * gives "FFFF0000".
 */
using System.Globalization;
using Xamarin.Forms;

namespace Common.Infrastructure.Extensions
{
    public static class ColorExtensions
    {
        public static string ToHex(this Color color)
        {
            return string.Format(CultureInfo.InvariantCulture, "{0:X2}{1:X2}{2:X2}{3:X2}",
                (int)(color.A * 255),
                (int)(color.R * 255),
                (int)(color.G * 255),
                (int)(color.B * 255));
        }

        public static uint ToUint(this Color color)
        {
            return (uint)(((int)(color.A * 255) << 24) + (((int)(color.R * 255) << 16) + ((int)(color.G * 255) << 8) + (int)(color.B * 255)));
        }
    }
}
