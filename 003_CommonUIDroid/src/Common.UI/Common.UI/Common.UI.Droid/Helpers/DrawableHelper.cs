/*
 * Extension methods that reshape Android view backgrounds. ApplyCustomCorners rounds only the
 * corners whose flags are set in a ViewCorners mask, asking GetCornerRadius for each corner's
 * value. AddPartialBorders builds a drawable of filled rectangles along the flagged sides, sized
 * to the view's current width and height, and stacks it over the existing background in a
 * two-layer LayerDrawable. If the background is already a LayerDrawable, only its first layer is
 * kept beneath the new borders.
 */
using System;
using System.Drawing;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Graphics.Drawables.Shapes;
using Android.Views;
using Common.UI.Enums;
using Color = Android.Graphics.Color;

namespace Common.UI.Droid.Helpers
{
    public static class DrawableHelper
    {
        public static void ApplyCustomCorners(this GradientDrawable drawable, ViewCorners corners, float radius)
        {
            if (drawable == null)
            {
                throw new ArgumentNullException(nameof(drawable));
            }

            // SetCornerRadii takes eight values, an x and y radius per corner in the order
            // top-left, top-right, bottom-right, bottom-left; each pair gets the same value so
            // corners stay circular. For example, TopLeft|BottomRight with radius 8 gives
            // {8,8,0,0,8,8,0,0}.
            drawable.SetCornerRadii(new float[]
            {
                GetCornerRadius(corners, ViewCorners.TopLeft, radius), GetCornerRadius(corners, ViewCorners.TopLeft, radius),
                GetCornerRadius(corners, ViewCorners.TopRight, radius), GetCornerRadius(corners, ViewCorners.TopRight, radius),
                GetCornerRadius(corners, ViewCorners.BottomRight, radius), GetCornerRadius(corners, ViewCorners.BottomRight, radius),
                GetCornerRadius(corners, ViewCorners.BottomLeft, radius), GetCornerRadius(corners, ViewCorners.BottomLeft, radius)
            });
        }

        public static void AddPartialBorders(this View view, float width, Color color, Sides side)
        {
            if (view == null)
            {
                throw new ArgumentNullException(nameof(view));
            }
            
            // Size is read at call time, so the view must already be laid out; before layout both
            // are 0 and the border rectangles have no length.
            var size = new Size(view.Width, view.Height);
            using (var newBorders = GetCustomBordersDrawable(size, width, color, side))
            using (var currentBackground = (view.Background as LayerDrawable)?.GetDrawable(0) ?? view.Background)
            using (var layerDrawable = new LayerDrawable(new[] { currentBackground, newBorders }))
            {
                view.Background = layerDrawable;    
            }
        }
        
        private static Drawable GetCustomBordersDrawable(Size size, float width, Color color, Sides side)
        {
            using (var path = new Path())
            {
                if (side.HasFlag(Sides.Left))
                {
                    path.AddRect(0, 0, width, size.Height, Android.Graphics.Path.Direction.Cw);
                }
                
                if (side.HasFlag(Sides.Right))
                {
                    // Borders are drawn inside the view's bounds; width 2 on a 100-wide view puts
                    // the right border from x 98 to 100.
                    path.AddRect(size.Width - width, 0, size.Width, size.Height, Android.Graphics.Path.Direction.Cw);
                }
                
                if (side.HasFlag(Sides.Top))
                {
                    path.AddRect(0, 0, size.Width, width, Android.Graphics.Path.Direction.Cw);
                }
                
                if (side.HasFlag(Sides.Bottom))
                {
                    path.AddRect(0, size.Height - width, size.Width, size.Height, Android.Graphics.Path.Direction.Cw);
                }

                // The path's standard size equals the view size, so its coordinates map one to one
                // onto the drawable's bounds.
                using (var pathShape = new PathShape(path, size.Width, size.Height))
                {
                    var shapeDrawable = new ShapeDrawable(pathShape)
                    {
                        Paint =
                        {
                            Color = color,
                            StrokeWidth = width
                        }
                    };

                    return shapeDrawable;
                }
            }
        }

        private static float GetCornerRadius(ViewCorners allCorners, ViewCorners forWhich, float radius)
        {
            // HasFlag is true only when every bit of forWhich is set in allCorners.
            if (!allCorners.HasFlag(forWhich))
            {
                return 0;
            }

            return radius;
        }
    }
}
