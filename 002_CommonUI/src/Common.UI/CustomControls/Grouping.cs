/*
 * Holds a keyed group of items as an observable collection whose contents can be shown or hidden.
 * Items passed to the constructor start visible, while a supplied item function is only called
 * when data is loaded. Show and hide move items between the visible collection and a private
 * buffer. Each of these bulk changes raises one Reset notification.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace Common.UI.CustomControls
{
    public class Grouping<TKey, T> : ObservableCollection<T>
    {
        public TKey Key { get; }

        /// <summary>
        /// Buffer for hidden items; stays empty when items come from GetItemsFunc.
        /// </summary>
        readonly List<T> _items;

        protected Func<TKey, IEnumerable<T>> GetItemsFunc { get; set; }

        public Grouping(TKey key, IEnumerable<T> items)
        {
            _items = new List<T>();
            Key = key;
            AddItems(items, Items);
        }

        public Grouping(TKey key, Func<TKey, IEnumerable<T>> getItemsFunc)
        {
            _items = new List<T>();
            Key = key;
            GetItemsFunc = getItemsFunc;
        }

        /// <summary>
        /// Returns the visible items when any exist, otherwise the hidden buffer, so callers get
        /// the group's data whether it is shown or hidden.
        /// </summary>
        public IList<T> GetData()
        {
            return Items.Any() ? Items : _items;
        }

        protected void ShowData()
        {
            AddItems(_items, Items);

            _items.Clear();
            //instead of adding each item separately, we can notify only one time via OnCollectionChanged

            OnCollectionChanged(new System.Collections.Specialized.NotifyCollectionChangedEventArgs(
                System.Collections.Specialized.NotifyCollectionChangedAction.Reset));
        }

        protected void HideData()
        {
            // Copying must happen before Items.Clear(), or the items would be lost instead of
            // hidden.
            AddItems(Items, _items);

            Items.Clear();
            //instead of removing each item separately, we can notify only one time via OnCollectionChanged

            OnCollectionChanged(new System.Collections.Specialized.NotifyCollectionChangedEventArgs(
                System.Collections.Specialized.NotifyCollectionChangedAction.Reset));
        }

        protected void LoadData()
        {
            if (GetItemsFunc == null)
            {
                ShowData();
                return;
            }

            // Appends the function's result to whatever is already visible, because Items is not
            // cleared first.
            AddItems(GetItemsFunc.Invoke(Key), Items);

            OnCollectionChanged(new System.Collections.Specialized.NotifyCollectionChangedEventArgs(
                System.Collections.Specialized.NotifyCollectionChangedAction.Reset));
        }

        protected void ClearData()
        {
            if (GetItemsFunc == null)
            {
                HideData();
                return;
            }

            // In function mode the items are dropped rather than buffered, so a later LoadData
            // calls the function again.
            Items.Clear();

            OnCollectionChanged(new System.Collections.Specialized.NotifyCollectionChangedEventArgs(
                System.Collections.Specialized.NotifyCollectionChangedAction.Reset));
        }

        static void AddItems(IEnumerable<T> source, IEnumerable<T> target)
        {
            if (source == null)
                throw new ArgumentNullException(nameof(source));

            if (target == null)
                throw new ArgumentNullException(nameof(target));

            // A target that is not an IList<T> is skipped silently, without an error.
            if (target is IList<T> targetList)
            {
                foreach (T item in source)
                    targetList.Add(item);
            }
        }
    }
}
