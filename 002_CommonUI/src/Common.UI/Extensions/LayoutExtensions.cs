/*
 * Returns the smaller of a layout's current Height and Width, e.g. 300 by 500 gives 300; a null
 * layout throws.
 */
using System;
using Xamarin.Forms;

namespace Common.UI.Extensions
{
    public static class LayoutExtensions
    {
        public static double LengthOfMinSide(this Layout<View> layout)
        {
            if (layout is null)
            {
                throw new ArgumentNullException(nameof(layout));
            }
            return layout.Height < layout.Width ? layout.Height : layout.Width;
        }
    }
}
