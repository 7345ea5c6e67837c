/*
 * Classifies an orientation value as portrait. Only pure landscape values (left, right or both)
 * return false; any other value, including mixed portrait and landscape flags, counts as portrait.
 */
using Common.Enums;

namespace Common.Infrastructure.Extensions
{
    public static class PageOrientationExtension
    {
        public static bool IsPortrait(this PageOrientations orientation)
        {
            switch (orientation)
            {
                case PageOrientations.PortraitUpsideDown:
                case PageOrientations.Portrait:
                case PageOrientations.Portrait | PageOrientations.PortraitUpsideDown:
                    return true;
                case PageOrientations.LandscapeLeft:
                case PageOrientations.LandscapeRight:
                case PageOrientations.LandscapeLeft | PageOrientations.LandscapeRight:
                    return false;
                default:
                    return true;
            }
        }
    }
}
