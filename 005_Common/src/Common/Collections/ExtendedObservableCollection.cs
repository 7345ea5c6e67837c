/*
 * Extends ObservableCollection with bulk edits that change the protected Items list directly,
 * which raises no per-item events. Each edit then raises one Count change, one indexer change and
 * a single CollectionChanged. ReplaceRange, RemoveRange and AddRange in Reset mode announce a
 * reset, while InsertRange and AddRange in Add mode announce one Add carrying the whole batch and
 * its start index.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;

namespace Common.Collections
{
    /// <summary>
    ///  An observable collection that changes many items with one notification.
    /// </summary>
    public class ExtendedObservableCollection<T> : ObservableCollection<T>
    {
        public ExtendedObservableCollection()
        {
        }

        public ExtendedObservableCollection(IEnumerable<T> items)
            : base(items)
        {
        }

        public void ReplaceRange(IEnumerable<T> items)
        {
            Items.Clear();
            AddItems(items);
            Notify(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
        }

        public void AddRange(IEnumerable<T> items, NotifyCollectionChangedAction notificationMode = NotifyCollectionChangedAction.Add)
        {
            // The items are copied once, so the same items are added and reported and a lazy
            // sequence is not enumerated twice. Example: adding 3 items to a collection of 5
            // reports them at index 5.
            var added = items.ToList();
            int index = Count;
            AddItems(added);
            Notify(notificationMode == NotifyCollectionChangedAction.Add
                ? new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, added, index)
                : new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
        }

        public void InsertRange(int index, IEnumerable<T> items)
        {
            var inserted = items.ToList();
            for (int i = 0; i < inserted.Count; i++)
            {
                // Each item goes to index + i, so the batch keeps its order; index may be at most
                // Count, or Insert throws.
                Items.Insert(index + i, inserted[i]);
            }

            Notify(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, inserted, index));
        }

        public void RemoveRange(IEnumerable<T> items, NotifyCollectionChangedAction notificationMode = NotifyCollectionChangedAction.Reset)
        {
            // The items are copied first, so this also works when they come from this collection.
            // Remove drops only the first equal match for each entry and skips items that are not
            // present.
            foreach (var item in items.ToList())
            {
                Items.Remove(item);
            }

            Notify(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
        }

        private void AddItems(IEnumerable<T> items)
        {
            foreach (var item in items)
            {
                Items.Add(item);
            }
        }

        private void Notify(NotifyCollectionChangedEventArgs args)
        {
            // Count and the indexer are raised before CollectionChanged, the same order
            // ObservableCollection uses for single-item changes.
            OnPropertyChanged(new PropertyChangedEventArgs(nameof(Count)));
            OnPropertyChanged(new PropertyChangedEventArgs("Item[]"));
            OnCollectionChanged(args);
        }
    }
}
