/*
 * Renders the draggable list view on Android. It turns a long press on a row into a platform drag
 * and auto-scrolls the list while a drag hovers near its top or bottom edge. OnElementChanged
 * wires the native ItemLongClick and Drag events to the two handlers. The long-click handler
 * starts a drag only when the Forms element has dragging enabled, and the drag handler reacts to
 * each location update.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using Android.Content;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Common.UI.CustomControls;
using Xamarin.Forms.Platform.Android;
[assembly: Xamarin.Forms.ExportRenderer(typeof(Common.UI.CustomControls.DraggableExtendedListView), typeof(Common.UI.Droid.CustomControlRenderers.DraggableExtendedListViewRenderer))]

namespace Common.UI.Droid.CustomControlRenderers
{
    [Preserve(AllMembers = true)]
    [SuppressMessage("ReSharper", "RedundantExtendsListEntry", Justification = "To preserve the class and constructor")]
    public class DraggableExtendedListViewRenderer : ListViewRenderer
    {
        /// <summary>
        /// Null when the element is not a DraggableExtendedListView; OnItemLongClick reads it
        /// without a null check.
        /// </summary>
        protected DraggableExtendedListView DraggableExtendedListView => Element as DraggableExtendedListView;

        [Preserve]
        public DraggableExtendedListViewRenderer(Context context) : base(context)
        {
        }

        protected override void OnElementChanged(ElementChangedEventArgs<Xamarin.Forms.ListView> eventArgs)
        {
            if (eventArgs == null)
            {
                throw new ArgumentNullException(nameof(eventArgs));
            }

            base.OnElementChanged(eventArgs);

            // Detaching from the old element before attaching to the new one keeps a reused native
            // control from running each handler twice.
            if (eventArgs.OldElement != null)
            {
                Control.ItemLongClick -= OnItemLongClick;
                Control.Drag -= OnDrag;
            }

            if (eventArgs.NewElement != null)
            {
                Control.ItemLongClick += OnItemLongClick;
                Control.Drag += OnDrag;
            }
        }

        private void OnItemLongClick(object sender, AdapterView.ItemLongClickEventArgs eventArgs)
        {
            if (DraggableExtendedListView.IsDragEnabled)
            {
                // The clip carries the row's adapter position as text, for example "3" for the
                // fourth row.
                var data = Android.Content.ClipData.NewPlainText("List", $"{eventArgs.Position}");

                eventArgs.View.Invalidate();

                var dragShadowBuilder = new DragShadowBuilder(eventArgs.View);

                // StartDragAndDrop exists from API level 24; older versions use StartDrag instead.
                if ((int)Android.OS.Build.VERSION.SdkInt < 24)
                {
                    eventArgs.View.StartDrag(data, dragShadowBuilder, null, 0);
                }
                else
                {
                    eventArgs.View.StartDragAndDrop(data, dragShadowBuilder, null, 0);
                }
            }
        }

        private void OnDrag(object sender, View.DragEventArgs args)
        {
            if (args.Event.Action == DragAction.Location)
            {
                int height = Control.Height;
                // The top and bottom quarters of the list act as scroll zones, and the middle half
                // never scrolls.
                int scrollVelocityMaxPoint = height / 4;
                int yPos = (int)args.Event.GetY();
                int delta = 0;
                if (yPos < scrollVelocityMaxPoint)
                {
                    delta = -(scrollVelocityMaxPoint - yPos);
                }
                else if (yPos > (height - scrollVelocityMaxPoint))
                {
                    delta = yPos - (height - scrollVelocityMaxPoint);
                }

                if (delta != 0)
                {
                    // Squaring the distance into the zone makes scrolling speed up toward the
                    // edge. With a height of 800 the zone is 200 and y 50 gives delta -150. Then
                    // (150/7)² / 20 ≈ 22.96, which truncates to -22 pixels. At y 0 the result is
                    // -40.
                    delta = (int)((Math.Pow(delta / 7d, 2) / (scrollVelocityMaxPoint / 10d)) * (delta < 0 ? -1 : 1));
                    Control?.SmoothScrollBy(delta, 0);
                }
            }
        }
    }
}
