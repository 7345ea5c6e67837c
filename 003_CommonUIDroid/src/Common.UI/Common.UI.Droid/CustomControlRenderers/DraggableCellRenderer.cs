/*
 * Adds drag-and-drop reordering on top of the swipe and long-press handling inherited from
 * SwipeableCellRenderer. Each newly created cell view gets a drag listener. The first cell a drag
 * enters is remembered in a static field shared by all renderer instances. When the drag is
 * dropped on a cell whose parent is a ListView, the IndexPath values of both cells' IDraggableItem
 * binding contexts go to the list's ISourceReordering binding context. The touch override also
 * records the X position of the last press and exposes it through a static property.
 */
using System;
using Android.Content;
using Android.OS;
using Android.Views;
using Common.Infrastructure;
using Common.Infrastructure.Interfaces;
using Common.UI.CustomControls;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using AView = Android.Views.View;

namespace Common.UI.Droid.CustomControlRenderers
{
    public class DraggableCellRenderer: SwipeableCellRenderer
    {
        /// <summary>
        /// Static because one drag crosses many cells, each with its own renderer; set by the first
        /// Entered event of a drag and cleared on Drop and Ended.
        /// </summary>
        private static Cell _firstCell;
        
        /// <summary>
        /// Raw X of the most recent Down press, in the touched view's pixel coordinates and not
        /// density-scaled; being static, it reflects the last press on any cell.
        /// </summary>
        public static float LastTouchX { get; private set; }
        
        protected override AView GetCellCore(Cell item, AView convertView, ViewGroup parent, Context context)
        {
            var view = base.GetCellCore(item, convertView, parent, context);
            // Only a newly created view gets the drag handler; a recycled convertView was
            // subscribed when it was first created, so subscribing again would run the drag logic
            // twice.
            if (view != convertView)
            {
                view.Drag += new WeakEventHandler<AView.DragEventArgs>(CellOnDragHandler).Handler;
            }
            return view;
        }

        /// <summary>
        /// Reached through the weak touch subscription made in the base GetCellCore, since that
        /// delegate targets this virtual method.
        /// </summary>
        protected override void CellTouchHandler(object sender, AView.TouchEventArgs eventArgs)
        {
            if (eventArgs == null)
            {
                throw new ArgumentNullException(nameof(eventArgs));
            }

            // The base builds the pan update and starts the long-press timer before the Down
            // position is recorded here.
            base.CellTouchHandler(sender, eventArgs);

            if(eventArgs.Event.Action == MotionEventActions.Down)
            {
                LastTouchX = eventArgs.Event.GetX();
            }
        }
        
        private void CellOnDragHandler(object sender, AView.DragEventArgs args)
        {
            switch (args.Event.Action)
            {
                case DragAction.Ended:
                    args.Handled = true;
                    _firstCell = null;
                    break;
                case DragAction.Location:
                    args.Handled = false;
                    break;
                case DragAction.Started:
                    args.Handled = true;
                    break;
                case DragAction.Entered:
                    args.Handled = true;
                    // Only the first Entered cell counts; later cells the drag passes over do not
                    // replace it.
                    if (_firstCell == null) _firstCell = Cell;
                    break;
                case DragAction.Drop:
                    args.Handled = true;
                    // A drop on a cell outside a ListView reorders nothing, and _firstCell then
                    // stays set until Ended clears it.
                    if (!(Cell.Parent is ListView listView)) break;
                    var sourceReordering = listView.BindingContext as ISourceReordering;
                    var firstIndexPath = (_firstCell.BindingContext as IDraggableItem)?.IndexPath;
                    var dropIndexPath = (Cell.BindingContext as IDraggableItem)?.IndexPath;
                    // For a drag first entering the row at IndexPath A and dropped on the row at
                    // B, this calls ReorderSource(A, B); if either item is not an IDraggableItem
                    // or the list context is not ISourceReordering, nothing is reordered.
                    if (firstIndexPath != null && dropIndexPath != null && sourceReordering != null)
                    {
                        sourceReordering.ReorderSource(firstIndexPath, dropIndexPath);
                    }
                    _firstCell = null;
                    break;
                case DragAction.Exited:
                    args.Handled = true;
                    break;
            }
        }
    }
}
