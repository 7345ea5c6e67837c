/*
 * Finds the nearest ancestor of a given type by walking up the native view parents one step at a
 * time.
 */
using System;
using Android.Views;

namespace Common.UI.Droid.Extensions
{
    public static class ViewParentExtensions
    {
        public static T FindParent<T>(this IViewParent viewParent)
            where T : IViewParent
        {
            if (viewParent == null)
            {
                throw new ArgumentNullException(nameof(viewParent));
            }

            var parent = viewParent.Parent;

            if (parent is T parentTyped)
            {
                return parentTyped;
            }

            // If no ancestor matches, the walk reaches a null parent and the guard throws
            // ArgumentNullException.
            return FindParent<T>(viewParent.Parent);
        }
    }
}
