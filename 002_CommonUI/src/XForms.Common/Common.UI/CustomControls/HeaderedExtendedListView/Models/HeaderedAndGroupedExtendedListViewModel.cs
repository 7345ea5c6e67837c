/*
 * Backs a list view that has column headers and collapsible groups. Items holds the groups, and
 * IsCollapsedAll is derived from them on every read rather than stored. CollapseAllCommand toggles
 * every group at once. CollapseExpandCommand recomputes the aggregate and pushes it to the header
 * icon. Both write into HeaderItemViewModel.Last, which must be non-null when they run, and both
 * are gated by IsCollapsableEnabled.
 */
using Common.Infrastructure;
using Common.Models;
using Common.ViewModels;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;

namespace Common.UI.CustomControls.HeaderedExtendedListView.Models
{
    public class HeaderedAndGroupedExtendedListViewModel<TKey, T> : BaseViewModel
    {
        /// <summary>
        /// IsCollapsableEnabled starts false, so CanExecuteCollapseAllCommand reports false for
        /// both commands until a caller sets it true.
        /// </summary>
        public HeaderedAndGroupedExtendedListViewModel(IEnumerable<HeaderItemType> columns)
        {
            Columns = columns;
            Items = new ObservableCollection<CollapsibleGrouping<TKey,T>>();
        }

        public IEnumerable<HeaderItemType> Columns { get; private set; }
        public virtual ObservableCollection<CollapsibleGrouping<TKey,T>> Items 
        {
            get
            {
                return _items;
            }
            set
            {
                _items = value;
                OnPropertyChanged(nameof(Items));
            }
        }
        public ScrolledIndexPathModel ScrollIndexPath
        {
            get
            {
                return _scrollIndexPath;
            }
            set
            {
                _scrollIndexPath = value;
                OnPropertyChanged(nameof(ScrollIndexPath));
            }
        }
        public bool IsGroupingEnabled
        {
            get
            {
                return _isGroupingEnabled;
            }
            set
            {
                _isGroupingEnabled = value;
                OnPropertyChanged(nameof(IsGroupingEnabled));
            }
        }

        public ICommand CollapseExpandCommand
        {
            get
            {
                // Reads the aggregate after a group changes and copies it to the header, so
                // collapsing the last open group by hand switches the icon to collapsed-all.
                return _collapseExpandCommand = _collapseExpandCommand ?? new ThreadSafeCommand(() => {
                    var isCollapsedAll = IsCollapsedAll;
                    HeaderItemViewModel.Last.IsCollapsedAll = isCollapsedAll;
                }, CanExecuteCollapseAllCommand, 0, false);
            }
        }
        public ICommand CollapseAllCommand
        {
            get
            {
                return _collapseAllCommand = _collapseAllCommand ?? new ThreadSafeCommand(CollapseAll, CanExecuteCollapseAllCommand, 500, false);
            }
        }

        public bool IsCollapsedAll
        {
            get
            {
                if (_items != null)
                {
                    // All returns true for an empty list, so having no groups reads as
                    // collapsed-all. A null list reads as not collapsed.
                    return _items.All(x => x.IsCollapsed);
                }

                return false;
            }
        }
        public void CollapseAll()
        {
            // Turned off during the loop, so CanExecuteCollapseAllCommand reports false while each
            // group's setter runs its own collapse-expand command.
            IsCollapsableEnabled = false;

            // Inverts the aggregate. With 3 groups of which 2 are collapsed, IsCollapsedAll reads
            // false, so all 3 collapse. Only when every group is collapsed does the loop expand
            // them all.
            var isCollapsedAll = !IsCollapsedAll;

            // Items must be non-null here, because foreach over null throws.
            foreach (var item in _items)
            {
                item.IsCollapsed = isCollapsedAll;
            }

            // Updates the header icon once, after the loop, with the target state.
            HeaderItemViewModel.Last.IsCollapsedAll = isCollapsedAll;

            IsCollapsableEnabled = true;
        }

        public bool IsCollapsableEnabled { get; set; }

        protected Func<bool> CanExecuteCollapseAllCommand
        {
            get
            {
                return () => IsCollapsableEnabled;
            }
        }

        public virtual void ClearItems()
        {
            Items.Clear();
            // Clear raises the collection's own change event. This extra notification also
            // re-announces the Items property itself.
            OnPropertyChanged(nameof(Items));
        }        

        bool _isGroupingEnabled;
        ICommand _collapseExpandCommand;
        ICommand _collapseAllCommand;
        ScrolledIndexPathModel _scrollIndexPath;
        private ObservableCollection<CollapsibleGrouping<TKey, T>> _items;
    }
}
