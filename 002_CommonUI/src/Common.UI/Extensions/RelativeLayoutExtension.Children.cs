/*
 * Removes a set of views from a relative layout and throws when the layout itself is null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;

namespace Common.UI.Extensions
{
    public static partial class RelativeLayoutExtension
    {
        public static void RemoveChildren(this RelativeLayout layout, IEnumerable<View> children)
        {
            if (layout is null)
            {
                throw new ArgumentNullException(nameof(layout));
            }

            // Copying to a list first lets the layout's own Children be passed in without
            // enumerating a collection while it changes; a null set removes nothing.
            foreach (var child in children?.ToList() ?? new List<View>())
            {
                layout.RemoveChild(child);
            }
        }
    }
}
