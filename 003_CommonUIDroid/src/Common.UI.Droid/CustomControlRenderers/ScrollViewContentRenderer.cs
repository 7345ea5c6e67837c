/*
 * Makes a ScrollViewContent center itself vertically and request a fixed height: the display's
 * longer side in dp, minus 25 dp and the element's OffsetHeightDp. For example, 1080 × 2340 px at
 * density 3 gives 780 dp, and with an offset of 0 the requested height is 755.
 */
using Android.Content;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Common.UI.CustomControls;
using Common.UI.Droid.CustomControlRenderers;
[assembly: Xamarin.Forms.ExportRenderer(typeof(Common.UI.CustomControls.ScrollViewContent), typeof(Common.UI.Droid.CustomControlRenderers.ScrollViewContentRenderer))]

namespace Common.UI.Droid.CustomControlRenderers
{
    public class ScrollViewContentRenderer : ViewRenderer
    {
        private const double StatusBarHeightDp = 25;

        public ScrollViewContentRenderer(Context context) : base(context)
        {
        }

        protected override void OnElementChanged(ElementChangedEventArgs<View> e)
        {
            var element = (StackLayout)Element;
            element.VerticalOptions = LayoutOptions.Center;
            // The longer side is used, so the height is the same in portrait and landscape.
            element.HeightRequest = GetAreaHeight();

            // The layout values are set before the base call, so they are in place when the native
            // view is created.
            base.OnElementChanged(e);
        }

        private double GetAreaHeight()
        {
            var height = Resources.DisplayMetrics.HeightPixels > Resources.DisplayMetrics.WidthPixels ? Resources.DisplayMetrics.HeightPixels : Resources.DisplayMetrics.WidthPixels;
            return ConvertPixelsToDp(height) - StatusBarHeightDp - (Element as ScrollViewContent).OffsetHeightDp;
        }

        private double ConvertPixelsToDp(float pixelValue)
        {
            var dp = pixelValue / Resources.DisplayMetrics.Density;
            return dp;
        }
    }
}
