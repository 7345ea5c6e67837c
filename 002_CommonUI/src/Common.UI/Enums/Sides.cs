/*
 * Bit flags for sides that can be combined; for example, Left | Top is 3.
 */
using System;

namespace Common.UI.Enums
{
    [Flags]
    public enum Sides
    {
        None = 0,
        Left = 1 << 0,
        Top = 1 << 1,
        Right = 1 << 2,
        Bottom = 1 << 3
    }
}
