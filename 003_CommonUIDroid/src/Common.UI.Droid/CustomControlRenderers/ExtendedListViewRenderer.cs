/*
 * Adapts the Android rendering of ExtendedListView: it takes over scroll-to requests, scrolls to a
 * flat row position whenever ScrolledIndexPath changes, lets pull-to-refresh start only while the
 * first row is at the top, and raises AndroidTapCommand when a touch is released over space that
 * holds no item. OnElementChanged wires everything up: it detaches handlers from the old element
 * and native list, then attaches this class's scroll-request, touch and scroll handlers to the new
 * ones. The base renderer's private scroll handler is removed through reflection, and the same
 * reflection is used to forward the scroll requests this class does not handle.
 */
using System;
using System.ComponentModel;
using System.Reflection;
using Android.Content;
using Android.Widget;
using Common.UI.Droid.Extensions;
using Microsoft.AppCenter.Crashes;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Platform.Android;
using ListView = Xamarin.Forms.ListView;
using View = Android.Views.View;
using Common.UI.Droid.Helpers;
using Android.Views;
using Android.Graphics;
using Common.UI.CustomControls;
using AndroidX.SwipeRefreshLayout.Widget;
[assembly: Xamarin.Forms.ExportRenderer(typeof(Common.UI.CustomControls.ExtendedListView), typeof(Common.UI.Droid.CustomControlRenderers.ExtendedListViewRenderer))]

namespace Common.UI.Droid.CustomControlRenderers
{
    public class ExtendedListViewRenderer : ListViewRenderer
    {        
        protected ExtendedListView ExtendedListView => Element as ExtendedListView;

        public ExtendedListViewRenderer(Context context) : base(context)
        {
        }

        protected override void OnElementChanged(ElementChangedEventArgs<ListView> eventArgs)
        {            
            if (eventArgs == null)
            {
                throw new ArgumentNullException("eventArgs");
            }

            // The base call runs first because it creates Control, which the subscriptions below
            // need.
            base.OnElementChanged(eventArgs);
            if (eventArgs.OldElement != null)
            {
                eventArgs.OldElement.ScrollToRequested -= OnScrollToRequested;
            }

            if (eventArgs.OldElement != null && Control != null)
            {
                Control.Touch -= OnControlTouch;
                Control.Scroll -= OnControlScroll;
            }

            if (eventArgs.NewElement != null)
            {
                // Removes the base renderer's own ScrollToRequested subscription so that each
                // request is handled once, by OnScrollToRequested below.
                UnsubscribeFromInnerOnScrollToRequestedHandler(eventArgs.NewElement);
                eventArgs.NewElement.ScrollToRequested += OnScrollToRequested;
                // The scrollbar setting is read only here, so a later change to ScrollEnabled does
                // not update it.
                Control.VerticalScrollBarEnabled = ExtendedListView.ScrollEnabled;
                                
                Control.Touch += OnControlTouch;
                Control.Scroll += OnControlScroll;
            }            
        }        

        protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs eventArgs)
        {
            if (eventArgs == null)
            {
                throw new ArgumentNullException("eventArgs");
            }

            base.OnElementPropertyChanged(sender, eventArgs);

            if (eventArgs.PropertyName == ExtendedListView.ScrolledIndexPathProperty.PropertyName && ExtendedListView.ScrolledIndexPath != null)
            {
                // Row and Section are added to give one flat position; Row 5 in Section 1 gives
                // position 6.
                int scrolledIndexPathRow = ExtendedListView.ScrolledIndexPath.Row + ExtendedListView.ScrolledIndexPath.Section;
                // Scrolls only when the target is above the first visible position or at or beyond
                // the second-to-last one; with positions 0 to 6 visible, position 6 meets 6 >= 5
                // and scrolls.
                if (scrolledIndexPathRow < Control.FirstVisiblePosition || scrolledIndexPathRow >= Control.LastVisiblePosition - 1)
                {
                    // Places the target row 10 px below the top of the list.
                    Control.SetSelectionFromTop(scrolledIndexPathRow, 10);
                }
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Detaches the handler added in OnElementChanged so the element no longer holds a
                // reference to this renderer.
                Element.ScrollToRequested -= OnScrollToRequested;
            }

            base.Dispose(disposing);
        }

        private void UnsubscribeFromInnerOnScrollToRequestedHandler(ListView element)
        {
            // Finds the private base handler by name; if it is not found, the base subscription
            // stays in place.
            var method = typeof(ListViewRenderer).GetMethod("OnScrollToRequested",
                BindingFlags.NonPublic | BindingFlags.Instance);

            if (method != null)
            {
                var scrollToRequestedEvent = element.GetType().GetEvent("ScrollToRequested", BindingFlags.Public | BindingFlags.Instance);
                // Builds a delegate bound to this instance with the same target and method the
                // base used, which is what lets RemoveEventHandler match and remove it.
                var eventHandler = Delegate.CreateDelegate(scrollToRequestedEvent.EventHandlerType, this, method);
                scrollToRequestedEvent.RemoveEventHandler(element, eventHandler);
            }
        }

        private void OnScrollToRequested(object sender, ScrollToRequestedEventArgs e)
        {
            // Handles only non-animated MakeVisible requests here; every other request goes to the
            // base handler.
            if (!e.ShouldAnimate && e.Position == ScrollToPosition.MakeVisible)
            {
                var itemScrolledArgs = (ITemplatedItemsListScrollToRequestedEventArgs)e;
                var items = Element.TemplatedItems;
                var itemIndex = items.GetGlobalIndexOfItem(itemScrolledArgs.Item);
                // RenderHeight is in dp and is converted to pixels so it can be compared with
                // Control.Height.
                var itemHeight = DimensionHelper.DpToPx((int)items[itemIndex].RenderHeight);
                var visibleItemIndex = itemIndex + 1;
                if (!Control.IsCellFullyVisibleAt(itemIndex))
                {
                    // Puts the top of native position itemIndex + 1 at Height - itemHeight; with a
                    // 1000 px list and a 100 px item, the offset is 900 px.
                    Control.SetSelectionFromTop(visibleItemIndex, Control.Height - itemHeight);
                }
            }
            else
            {
                // In other cases, call the base handler
                var method = typeof(ListViewRenderer).GetMethod("OnScrollToRequested",
                                BindingFlags.NonPublic | BindingFlags.Instance);
                // Runs the base handler that was unsubscribed in OnElementChanged. Nothing runs if
                // the method was not found.
                method?.Invoke(this, new object[] { sender, e });
            }
        }

        private void OnControlScroll(object sender, AbsListView.ScrollEventArgs eventArgs)
        {
            if (Control?.Parent is SwipeRefreshLayout swipeRefreshLayout)
            {
                // A refresh can start only when the feature is enabled and the first visible item
                // is position 0; any scroll away from the top turns it off.
                swipeRefreshLayout.Enabled = Element.IsPullToRefreshEnabled && eventArgs.FirstVisibleItem == 0;
            }
        }

        private void OnControlTouch(object sender, View.TouchEventArgs e)
        {
            // Marks the touch as not handled so the native list still scrolls and selects items.
            e.Handled = false;

            if (ExtendedListView.AndroidTapCommand != null && e.Event.Action == MotionEventActions.Up)
            {
                var point = Control.PointToPosition((int)e.Event.GetX(), (int)e.Event.GetY());
                // PointToPosition returns a negative position when the point is not over a row,
                // and the id lookup then gives a negative id.
                var id = Control.GetItemIdAtPosition(point);                
                if (id < 0)
                {
                    // Reacts only to the finger lifting over empty space, such as the area below
                    // the last row, and passes no parameter.
                    ExtendedListView.AndroidTapCommand.Execute(null);
                }
            }
        }
    }
}
