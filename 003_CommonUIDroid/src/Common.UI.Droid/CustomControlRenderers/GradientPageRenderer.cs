/*
 * Renders GradientPage on Android by filling the page background from its GradientColors,
 * reapplied whenever that property changes. Only a list whose entries are all the same colour is
 * drawn, as a solid fill. It also decides, when the view is attached to a window, whether to run
 * PageRenderer's attach logic. That logic is skipped for pages hosted in a ViewPager and for pages
 * that do not match the type of the enclosing navigation page's current page.
 */
[assembly: Xamarin.Forms.ExportRenderer(typeof(Common.UI.Pages.GradientPage), typeof(Common.UI.Droid.CustomControlRenderers.GradientPageRenderer))]

namespace Common.UI.Droid.CustomControlRenderers
{
    using System;
    using System.ComponentModel;
    using System.Linq;

    using Android.Content;

    using Common.Infrastructure.Extensions;
    using Common.UI.Droid.Extensions;
    using Common.UI.Pages;

    using Xamarin.Forms.Platform.Android;
    using Xamarin.Forms.Platform.Android.AppCompat;
    using Xamarin.Forms;

    /// <summary>
    /// Gradient page renderer.
    /// </summary>
    public class GradientPageRenderer : PageRenderer
    {
        #region -- private properties --

        /// <summary>
        /// Gradient page.
        /// </summary>
        protected GradientPage Page
            => Element as GradientPage;

        #endregion

        #region -- public constructors --

        /// <summary>
        /// .ctor
        /// </summary>
        /// <param name="context"></param>
        public GradientPageRenderer(Context context) : base(context)
        {
        }

        #endregion

        #region -- Public methods --

        /// <inheritdoc />
        protected override void OnElementChanged(ElementChangedEventArgs<Page> eventArgs)
        {
            if (eventArgs == null)
            {
                throw new ArgumentNullException(nameof(eventArgs));
            }
            
            base.OnElementChanged(eventArgs);

            // Nothing to colour when the renderer is being detached from its element.
            if (eventArgs.NewElement != null)
            {
                SetGradientColors();
            }
        }

        /// <inheritdoc />
        protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs eventArgs)
        {
            if (eventArgs == null)
            {
                throw new ArgumentNullException(nameof(eventArgs));
            }
            
            base.OnElementPropertyChanged(sender, eventArgs);
            
            if (eventArgs.PropertyName == GradientPage.GradientColorsProperty.PropertyName)
            {
                SetGradientColors();
            }
        }

        /// <inheritdoc />
        protected override void OnAttachedToWindow()
        {
            // Type name of the view two levels up, compared by name with "ViewPager" below.
            var parentAssemblyName = Parent?.Parent?.GetType().Name;

            var parentNavigationPage = this.FindParent<NavigationPageRenderer>();

            var currentPage = parentNavigationPage?.Element?.CurrentPage;

            // A FlyoutPage is compared through its Detail page. Matching is by runtime type, so a
            // different instance of the same page class still counts as current.
            var isRenderingSuppressed =
                parentAssemblyName == "ViewPager" ||
                (currentPage != null && (currentPage is FlyoutPage flyoutPage ? flyoutPage.Detail : currentPage).GetType() != Element.GetType());
                
            if (isRenderingSuppressed)
            {
                // When suppressed, the attach is handed to CallParentMethod with Android's View
                // type instead of running PageRenderer's own override.
                this.CallParentMethod(typeof(global::Android.Views.View), "OnAttachedToWindow");
            }
            else
            {
                base.OnAttachedToWindow();
            }
        }
        #endregion

        private void SetGradientColors()
        {
            // True only for a non-null, non-empty list whose entries all equal the first. For
            // example, [Red, Red] passes and [Red, Blue] fails.
            bool canRenderGradient = Page.GradientColors?.Count > 0 && Page.GradientColors.All(c => c == Page.GradientColors[0]);

            // A mixed, empty or null list leaves the current background untouched.
            if (canRenderGradient)
            {
                SetBackgroundColor(Page.GradientColors[0].ToAndroid());
            }
        }
    }

}
