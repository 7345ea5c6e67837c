/*
 * Ties the drawer of the Android home flyout page to the page's IsPresented value, and closes an
 * open flyout when its view is touched. OnElementChanged moves the PropertyChanged subscription
 * from the old page to the new one and stores the new page for the touch listener. An IsPresented
 * change locks the drawer open or unlocks it. A touch while the flyout is presented hides it.
 */
using System.ComponentModel;
using Common.UI.Droid.CustomControlRenderers;
using Android.Content;
using Xamarin.Forms;
using AndroidX.DrawerLayout.Widget;
using Xamarin.Forms.Platform.Android;
using Android.Views;
using Java.Lang;

[assembly: Xamarin.Forms.ExportRenderer(typeof(RealTime.Pages.Home.HomeMasterDetailPage), typeof(RealTime.Droid.CustomControlRenderers.HomeMasterDetailPageRenderer))]

namespace RealTime.Droid.CustomControlRenderers
{
    public class HomeMasterDetailPageRenderer : BaseExtendedMasterDetailPageRenderer
    {
        /// <summary>
        /// Set only when the new element is a FlyoutPage; the touch listener reads IsPresented
        /// through it.
        /// </summary>
        FlyoutPage _flyoutPage;

        /// <summary>
        /// One listener instance is reused across element changes and disposed along with the
        /// renderer.
        /// </summary>
        readonly TouchListener _touchListener = new TouchListener();

        public HomeMasterDetailPageRenderer(Context context)
            : base(context)
        {

        }

        protected override void OnElementChanged(VisualElement oldElement, VisualElement newElement)
        {
            base.OnElementChanged(oldElement, newElement);

            if (oldElement is FlyoutPage oldFlyoutPage)
            {
                oldFlyoutPage.PropertyChanged -= PagePropertyChanged;
            }

            if (newElement is FlyoutPage newFlyoutPage)
            {
                _flyoutPage = newFlyoutPage;

                _flyoutPage.PropertyChanged += PagePropertyChanged;
            }

            // Runs on every element change, whatever type the new element has.
            SetOnTouchListener(_touchListener);
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);

            if (disposing)
            {
                _touchListener?.Dispose();
            }
        }

        /// <summary>
        /// Static, so it finds the drawer through the sender's renderer rather than this instance;
        /// if that renderer is not a DrawerLayout, nothing happens.
        /// </summary>
        static void PagePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == FlyoutPage.IsPresentedProperty.PropertyName)
            {
                if (sender is FlyoutPage flyoutPage)
                {
                    var renderer = flyoutPage.GetRenderer() as BaseExtendedMasterDetailPageRenderer;
                    (renderer as DrawerLayout)?.SetDrawerLockMode(flyoutPage.IsPresented ? DrawerLayout.LockModeLockedOpen : DrawerLayout.LockModeUnlocked);
                }
            }
        }

        class TouchListener : Java.Lang.Object, Android.Views.View.IOnTouchListener
        {
            public bool OnTouch(Android.Views.View view, MotionEvent e)
            {
                if (view is HomeMasterDetailPageRenderer renderer && renderer._flyoutPage.IsPresented)
                {
                    // Returning true consumes the touch, so it is not passed on to other handlers.
                    renderer._flyoutPage.IsPresented = false;

                    return true;
                }

                return false;
            }
        }
    }
}
