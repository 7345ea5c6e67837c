/*
 * Computes a view's position relative to the page by summing offsets up its parent chain.
 */
using System;
using Xamarin.Forms;

namespace Common.UI.Extensions
{
    public static class ViewExtensions
    {
        public static Point PagePosition(this VisualElement view)
        {
            if (view is null)
            {
                throw new ArgumentNullException(nameof(view));
            }

            var x = view.X;
            var y = view.Y;

            // Walks ancestors until a parent is missing, is not a VisualElement, or is exactly
            // BaseApp, adding each ancestor's position and translation; the view's own translation
            // is not added. E.g. a view at (10,5) in a layout at (20,30) translated by 3 in X
            // gives (33,35).
            if (view.Parent is { } && view.Parent.GetType() != typeof(BaseApp))
            {
                var element = view.Parent as VisualElement;
                while (element is { })
                {
                    x += element.X + element.TranslationX;
                    y += element.Y + element.TranslationY;
                    if (element.Parent is { } && element.Parent.GetType() != typeof(BaseApp))
                    {
                        element = element.Parent as VisualElement;
                    }
                    else
                    {
                        element = null;
                    }
                }
            }

            return new Point(x, y);
        }
    }
}
