/*
 * Non-grouped counterpart of the grouped list view model. It holds the column headers fixed at
 * construction and a flat observable item collection that starts empty, can be replaced, and
 * announces a replacement to bindings.
 */
using Common.ViewModels;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Common.UI.CustomControls.HeaderedExtendedListView.Models
{
    public class HeaderedExtendedListViewModel<T> : BaseViewModel
    {
        private ObservableCollection<T> _items;

        public ObservableCollection<T> Items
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

        public IEnumerable<HeaderItemType> Columns { get; }

        public HeaderedExtendedListViewModel(IEnumerable<HeaderItemType> columns)
        {
            Columns = columns;
            Items = new ObservableCollection<T>();
        }
    }
}
