/*
 * Customises the Android flyout (master-detail) renderer in three ways. A finger lift anywhere in
 * the view closes an open start drawer. The side menu width can be set from the page's
 * SideMenuWidth, in dp. When the renderer sits inside a PageContainer that is in a fragment or
 * hidden, attach-to-window handling is routed through CallParentMethod with the Android View type
 * instead of the flyout renderer's base.
 */
namespace Common.UI.Droid.CustomControlRenderers
{
    using System;
    using System.Reflection;

    using Common.Infrastructure.Extensions;
    using Common.UI.Droid.Helpers;
    using Common.UI.Pages.Master;

    using Android.Content;
    using Android.Views;

    using AndroidX.DrawerLayout.Widget;
    using AndroidX.Core.View;

    using Xamarin.Forms.Platform.Android;
    using Xamarin.Forms;

    /// <inheritdoc />
    /// <summary>
    /// BaseMExtendedMasterDetailPageRenderer.
    /// </summary>
    public class BaseExtendedMasterDetailPageRenderer : FlyoutPageRenderer
    {
        /// <inheritdoc />
        /// <summary>
        /// Конструктор.
        /// </summary>
        /// <param name="context"></param>
        public BaseExtendedMasterDetailPageRenderer(Context context)
            : base(context)
        {
        }

        /// <inheritdoc />
        public override bool OnTouchEvent(MotionEvent motionEvent)
        {
            if (motionEvent == null)
            {
                throw new ArgumentNullException(nameof(motionEvent));
            }

            // Any Up event in the view, not only one outside the drawer, closes the open start
            // drawer. The event is then consumed, so the base never sees it.
            if (IsDrawerOpen(GravityCompat.Start) && motionEvent.Action == MotionEventActions.Up)
            {
                CloseDrawer(GravityCompat.Start);
                return true;
            }

            return base.OnTouchEvent(motionEvent);
        }

        /// <inheritdoc />
        /// <summary>
        /// OnAttachedToWindow
        /// </summary>
        protected override void OnAttachedToWindow()
        {
            var parentType = Parent.GetType();

            // The parent is matched by its type name only, and GetProperty reads its IsInFragment
            // and Visibility values.
            var isInFragment = parentType.Name == "PageContainer" && (bool)Parent.GetProperty("IsInFragment");

            var isHidden = parentType.Name == "PageContainer" && (ViewStates)Parent.GetProperty("Visibility") == ViewStates.Gone;

            if (isInFragment || isHidden)
            {
                // In these two cases the flyout renderer's base OnAttachedToWindow is not called.
                this.CallParentMethod(typeof(global::Android.Views.View), "OnAttachedToWindow");
            }
            else
            {
                base.OnAttachedToWindow();
            }
        }

        /// <inheritdoc />
        protected override void OnElementChanged(VisualElement oldElement, VisualElement newElement)
        {
            var flyoutPageElement = newElement as BaseExtendedFlyoutPage;

            if (flyoutPageElement != null)
            {
                // The width is applied only when there are exactly two children, with child index
                // 1 taken as the side menu. It is set before base.OnElementChanged runs.
                if (flyoutPageElement.SideMenuWidth.HasValue
                    && ChildCount == 2)
                {
                    var sideMenu = GetChildAt(1);
                    sideMenu.LayoutParameters.Width = DimensionHelper.DpToPx(flyoutPageElement.SideMenuWidth.Value);
                }
            }

            base.OnElementChanged(oldElement, newElement);
        }
    }
}
