/*
 * Bit flags for corners; AllCorners sets all four bits, so its value is 15.
 */
using System;

namespace Common.UI.Enums
{
    [Flags]
    public enum ViewCorners
    {
        None = 0,
        TopLeft = 1 << 0,
        TopRight = 1 << 1,
        BottomLeft = 1 << 2,
        BottomRight = 1 << 3,
        AllCorners = TopLeft | TopRight | BottomLeft | BottomRight
    }
}
