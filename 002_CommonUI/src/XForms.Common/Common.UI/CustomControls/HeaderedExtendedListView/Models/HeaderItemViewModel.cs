/*
 * Holds the bindable state of one header column: its text, sort direction and icon, whether it was
 * the last column sorted, and the collapse-all icon and command. Setters recompute the icon
 * properties from the flags, taking images from the shared image cache by fixed resource ids. The
 * static Last points at the header whose CollapseAllCommand was assigned most recently. The
 * grouped list view model updates the collapse-all icon through that reference.
 */
using Common.Infrastructure;
using Common.Infrastructure.Extensions;
using Common.ViewModels;
using Common.UI.CustomControls.Caching;
using Xamarin.Forms;

namespace Common.UI.CustomControls.HeaderedExtendedListView
{
    public class HeaderItemViewModel : BaseViewModel
    {
        private ThreadSafeCommand _sortCommand;
        private ThreadSafeCommand _collapseAllCommand;

        private bool _isDescSort;
        private bool _isLastSorted;
        private bool _isCollapsedAll;

        /// <summary>
        /// Shared by all instances. Only the CollapseAllCommand setter writes it, so it stays null
        /// until some header receives that command.
        /// </summary>
        public static HeaderItemViewModel Last
        {
            get; set;
        }
        
        /// <summary>
        /// Raises no change notification, so bindings see only the value present when they resolve.
        /// </summary>
        public string Text { get; set; }
        public ThreadSafeCommand SortCommand
        {
            get
            {
                return _sortCommand;
            }
            set
            {
                _sortCommand = value;
                OnPropertyChanged(nameof(SortCommand));
            }
        }

        public ImageSource SortDescImage
        {
            get
            {
                return ImageSourceCache.GetImageSource("icon_sort_desc");
            }
        }
        public ImageSource SortAscImage
        {
            get
            {
				return ImageSourceCache.GetImageSource("icon_sort");
            }
        }

        /// <summary>
        /// Stays null until IsDescSort is first assigned. Its own setter raises no notification.
        /// </summary>
        public ImageSource SortImage { get; set; }

        public bool IsDescSort
        {
            get
            {
                return _isDescSort;
            }
            set
            {
                _isDescSort = value;
                // True picks the icon_sort_desc image and false the icon_sort image. Only
                // SortImage is announced, not IsDescSort, and the notification fires even when the
                // value is unchanged.
                SortImage = _isDescSort ? SortDescImage : SortAscImage;

                OnPropertyChanged(nameof(SortImage));
            }
        }

        public bool IsLastSorted
        {
            get
            {
                return _isLastSorted;
            }
            set
            {
                _isLastSorted = value;

                OnPropertyChanged(nameof(IsLastSorted));
            }
        }

        public bool IsCollapsedAll
        {
            get
            {
                return _isCollapsedAll;
            }
            set
            {
                _isCollapsedAll = value;
                // Same pattern as IsDescSort: true shows the collapsed-all icon and false the
                // expanded-all icon. CollapseAllImage stays null until this is first set.
                CollapseAllImage = _isCollapsedAll ? CollapsedAllImage : ExpandedAllImage;

                OnPropertyChanged(nameof(CollapseAllImage));
            }
        }

        public ImageSource CollapseAllImage { get; set; }

        public ImageSource CollapsedAllImage
        {
            get
            {
                return ImageSourceCache.GetImageSource("icon_collapsed_all");
            }
        }
        public ImageSource ExpandedAllImage
        {
            get
            {
                return ImageSourceCache.GetImageSource("icon_expanded_all");
            }
        }

        public ThreadSafeCommand CollapseAllCommand
        {
            get
            {
                return _collapseAllCommand;
            }
            set
            {
                // Registering this header as Last is what lets the grouped list view model reach
                // it.
                Last = this;
                _collapseAllCommand = value;
                OnPropertyChanged(nameof(CollapseAllCommand));
            }
        }
    }
}
