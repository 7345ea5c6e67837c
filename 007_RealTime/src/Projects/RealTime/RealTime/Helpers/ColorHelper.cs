/*
 * Extension methods give a lighter shade by adding 0.1 luminosity, or a dark shade by setting
 * luminosity to exactly 0.3.
 */
using Xamarin.Forms;

namespace RealTime.Helpers
{
    public static class ColorHelper
    {
        public static Color GetLightColor(this Color baseColor) =>
            baseColor.AddLuminosity(0.1);

        public static Color GetDarkColor(this Color baseColor) =>
            baseColor.WithLuminosity(0.3);
    }
}
