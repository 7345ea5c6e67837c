/*
 * Shapes the drag shadow for list rows. The shadow is the row's full size and is drawn as the row
 * image under a half-transparent white wash. The touch point is DraggableCellRenderer.LastTouchX
 * horizontally and the row's middle vertically.
 */
using System;
using Android.Graphics;
using Android.Views;

namespace Common.UI.Droid.CustomControlRenderers
{
    public class DragShadowBuilder : View.DragShadowBuilder
    {
        public DragShadowBuilder(View view) : base(view)
        {
        }

        public override void OnProvideShadowMetrics(Point outShadowSize, Point outShadowTouchPoint)
        {
            if (outShadowSize == null)
            {
                throw new ArgumentNullException(nameof(outShadowSize));
            }

            if (outShadowTouchPoint == null)
            {
                throw new ArgumentNullException(nameof(outShadowTouchPoint));
            }
            
            var width = View.Width;
            var height = View.Height;
            
            outShadowSize.Set(width, height);
            
            // The vertical anchor is fixed at mid-height, so the shadow centres on the finger
            // vertically wherever the row was pressed.
            outShadowTouchPoint.Set((int)DraggableCellRenderer.LastTouchX, height / 2);
        }
        
        public override void OnDrawShadow(Canvas canvas)
        {
            if (canvas == null)
            {
                throw new ArgumentNullException(nameof(canvas));
            }
            
            base.OnDrawShadow(canvas);
           
            // Alpha 128 of 255 lays roughly 50% white over the row image that the base class has
            // just drawn.
            canvas.DrawColor(Color.Argb(128, 255, 255, 255));
        }
    }
}
