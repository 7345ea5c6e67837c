/*
 * Keeps identified items ordered by a sort function given at construction or copied in by
 * ReplaceRange. Sort rebuilds the whole list from that function and raises one Reset, while
 * MoveItemToNewIndex uses the same function only to find one item's new place and moves that item
 * alone. Neither acts without a function or with an empty list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Core.Extensions;

namespace Common.UI.CustomControls
{
    public class SortableCollection<T> : Common.Collections.ExtendedObservableCollection<T> where T : IIdentifiedItem
    {
        private Func<IList<T>, int, bool, IList<T>> _sortAction;

        public SortableCollection(Func<IList<T>, int, bool, IList<T>> sortAction = null)
        {
            _sortAction = sortAction;
        }

        public SortableCollection(IEnumerable<T> collection, Func<IList<T>, int, bool, IList<T>> sortAction = null)
            : base(collection)
        {
            _sortAction = sortAction;
        }

        public new void ReplaceRange(IEnumerable<T> items)
        {
            // Keeps the current sort function unless the incoming items are a SortableCollection
            // carrying one.
            _sortAction = (items as SortableCollection<T>)?._sortAction ?? _sortAction;
            base.ReplaceRange(items);
        }

        public void Sort(int columnNum, bool isSortDescending = false)
        {
            if (_sortAction != null && Items?.Any() == true)
            {
                var items = _sortAction(Items, columnNum, isSortDescending);

                // Editing Items directly raises no per-item events, so the Reset below makes
                // bindings reload.
                Items.Clear();
                Items.AddRange(items);

                OnCollectionChanged(new System.Collections.Specialized.NotifyCollectionChangedEventArgs(
                    System.Collections.Specialized.NotifyCollectionChangedAction.Reset));
            }
        }

        public void MoveItemToNewIndex(int itemId, int columnNum, bool isSortDescending)
        {
            if (_sortAction != null && Items?.Any() == true)
            {
                // Throws unless exactly one item has this Id.
                var itemToMove = Items.Single(i => i.Id == itemId);
                var itemOldIndex = Items.IndexOf(itemToMove);

                var itemsSorted = _sortAction(Items, columnNum, isSortDescending); 
                var itemNewIndex = itemsSorted.IndexOf(itemToMove);

                Move(itemOldIndex, itemNewIndex);
            }
        }
    }
}
