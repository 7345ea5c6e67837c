/*
 * A flag set of screen orientations. Bit zero is left unused, so Unknown alone equals zero.
 */
using System;

namespace Common.Enums
{
    [Flags]
    public enum PageOrientations
    {
        Unknown = 0,
        Portrait = 1 << 1,
        PortraitUpsideDown = 1 << 2,
        LandscapeLeft = 1 << 3,
        LandscapeRight = 1 << 4
    }
}
