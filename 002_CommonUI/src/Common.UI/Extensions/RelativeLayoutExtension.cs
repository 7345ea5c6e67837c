/*
 * Detaches views from a RelativeLayout, clearing each child's bounds constraint before removing
 * it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;

namespace Common.UI.Extensions
{
    public static partial class RelativeLayoutExtension
    {
        /// <summary>
        /// Throws on a null layout; a child not in the layout is ignored, so repeated calls do
        /// nothing further.
        /// </summary>
        public static void RemoveChild(this RelativeLayout layout, View child)
        {
            if (layout is null)
            {
                throw new ArgumentNullException(nameof(layout));
            }
            if (layout.Children.Contains(child))
            {
                RelativeLayout.SetBoundsConstraint(child, null);
                layout.Children.Remove(child);
            }
        }

        public static void RemoveChildren(this RelativeLayout layout, params View[] children)
        {
            RemoveChildren(layout, (IEnumerable<View>)children);
        }

        public static void RemoveChildren(this RelativeLayout layout)
        {
            // A null layout is passed on as null children rather than throwing here.
            RemoveChildren(layout, layout?.Children);
        }
    }
}
