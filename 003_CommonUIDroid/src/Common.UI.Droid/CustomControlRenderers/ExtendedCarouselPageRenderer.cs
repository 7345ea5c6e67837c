/*
 * Draws an Android carousel page with an indeterminate progress bar over it, visible only while
 * the page's IsLoading is true. The bar is created when an element is first attached, stretched
 * over the renderer's full measured size after each layout pass, and released on disposal.
 */
using System.ComponentModel;
using Android.Content;
using Android.Views;
using Android.Widget;
using Common.UI.Pages;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

[assembly: ExportRenderer(typeof(ExtendedCarouselPage), typeof(Common.UI.Droid.CustomControlRenderers.ExtendedCarouselPageRenderer))]

namespace Common.UI.Droid.CustomControlRenderers
{
    /// <summary>
    /// Renders an <see cref="ExtendedCarouselPage"/>: its pages, with an activity indicator over them while the page loads.
    /// </summary>
    public class ExtendedCarouselPageRenderer : CarouselPageRenderer
    {
        public ExtendedCarouselPageRenderer(Context context)
            : base(context)
        {
        }

        protected Android.Views.View ActivityView { get; private set; }

        private ExtendedCarouselPage ExtendedCarouselPage => Element as ExtendedCarouselPage;

        protected override void OnElementChanged(ElementChangedEventArgs<CarouselPage> e)
        {
            base.OnElementChanged(e);

            // This check keeps a second bar from being added when the renderer is given a new
            // element.
            if (ActivityView == null)
            {
                ActivityView = new ProgressBar(Context) { Indeterminate = true };
                AddView(ActivityView);
            }

            // Matches visibility to the current element at once, not only on later property
            // changes.
            UpdateActivityView();
        }

        protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);

            if (e.PropertyName == ExtendedCarouselPage.IsLoadingProperty.PropertyName)
            {
                UpdateActivityView();
            }
        }

        protected override void OnLayout(bool changed, int l, int t, int r, int b)
        {
            base.OnLayout(changed, l, t, r, b);
            LayoutPageControls();
        }

        protected virtual void LayoutPageControls()
        {
            // Runs after the base layout so that the bar covers the whole page area.
            ActivityView?.Layout(0, 0, MeasuredWidth, MeasuredHeight);
        }

        protected override void Dispose(bool disposing)
        {
            // Runs only on an explicit dispose; clearing the field makes a second call skip this
            // block.
            if (disposing && ActivityView != null)
            {
                RemoveView(ActivityView);
                ActivityView.Dispose();
                ActivityView = null;
            }

            base.Dispose(disposing);
        }

        private void UpdateActivityView()
        {
            // An element that is not an ExtendedCarouselPage gives null here, which counts as not
            // loading and hides the bar.
            ActivityView.Visibility = ExtendedCarouselPage?.IsLoading == true ? ViewStates.Visible : ViewStates.Gone;
        }
    }
}
