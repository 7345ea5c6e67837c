/*
 * Measures Forms views and text in device-independent units for shared code through the dependency
 * service. A view's rectangle pairs its on-screen position with the Forms view's own width and
 * height. The position is read in physical pixels from the native renderer and converted with
 * DimensionHelper. Text width is measured with a paint built from the element's font.
 */
using Android.Graphics;
using Android.Text;
using Common.Infrastructure.Interfaces;
using Common.UI.Droid.Helpers;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Platform.Android;
[assembly: Xamarin.Forms.Dependency(typeof(Common.UI.Droid.DependencyServices.ViewSizeProvider))]

namespace Common.UI.Droid.DependencyServices
{
    internal class ViewSizeProvider: IViewSizeProvider
    {
        public Rectangle GetViewRectangle(View view)
        {
            // A view without a renderer gets Rectangle.Zero.
            var nativeView = Platform.GetRenderer(view)?.View;
            
            if (nativeView != null)
            {
                // location on screen in physical pixels.
                var pos = new int[2];
                nativeView.GetLocationOnScreen(pos);

                var x = DimensionHelper.PxToDp(pos[0]);
                var y = DimensionHelper.PxToDp(pos[1]);

                return new Rectangle(x, y, view.Width, view.Height);
            }

            return Rectangle.Zero;
        }

        public float GetTextWidth(IFontElement fontElement, string text)
        {
            using (var paint = CreatePaint(fontElement))
            {
                // MeasureText returns pixels, and the int cast drops the fraction before the
                // division by density. For example, 101.7 px at density 2 gives 50.5.
                return DimensionHelper.PxToDp((int)paint.MeasureText(text));
            }
        }

        private static Paint CreatePaint(IFontElement fontElement)
        {
            var font = Xamarin.Forms.Font.OfSize(fontElement.FontFamily, fontElement.FontSize)
                .WithAttributes(fontElement.FontAttributes);
            var typeface = font.ToTypeface();
            var paint = new TextPaint
            {
                TextSize = DimensionHelper.SpToPx((float)fontElement.FontSize),
                AntiAlias = true
            };
            paint.SetTypeface(typeface);
            return paint;
        }
    }
}
