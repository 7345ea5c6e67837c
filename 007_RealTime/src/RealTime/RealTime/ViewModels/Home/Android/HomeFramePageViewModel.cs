/*
 * Holds the bindable state of one Android home frame page: paddings, page order, metric models,
 * grid size, mode flags and the commands a view binds to. Each setter raises a change
 * notification, and no command is created in this class. Callers never set the paddings directly.
 * SetPaddings recomputes them from EditModeEnabled and IsBottomMenuVisible when either flag
 * changes, and once in the constructor.
 */
using Common.Infrastructure.Extensions;
using Common.ViewModels;
using RealTime.Pages.Home.Android;
using static RealTime.Resources.AppResources;
using System.Collections.Generic;
using System.Windows.Input;
namespace RealTime.ViewModels.Home.Android
{
    public class HomeFramePageViewModel : BaseViewModel
    {
        private double _topPadding;
        private double _bottomPadding;
        private int _pageOrderNumber;
        private IList<HomeMetricModel> _metricModels;
        private bool _editmodeEnabled;
        private ICommand _deleteCommand;
        private ICommand _addCommand;
        private ICommand _tapCommand;
        private ICommand _longPressCommand;
        private ICommand _moveCommand;
        private ICommand _changeColorCommand;
        /// <summary>
        /// Column and row counts are kept as one tuple, so both change in a single assignment and
        /// raise one notification.
        /// </summary>
        private (int columns, int rows) _gridSize;
        private bool _isDetailedMode;
        private bool _isBottomMenuVisible;

        public double TopPadding
        {
            get => _topPadding;
            set
            {
                _topPadding = value;
                OnPropertyChanged(nameof(TopPadding));
            }
        }

        public double BottomPadding
        {
            get => _bottomPadding;
            set
            {
                _bottomPadding = value;
                OnPropertyChanged(nameof(BottomPadding));
            }
        }

        public int PageOrderNumber
        {
            get => _pageOrderNumber;
            set
            {
                _pageOrderNumber = value;
                OnPropertyChanged(nameof(PageOrderNumber));
            }
        }

        public IList<HomeMetricModel> MetricModels
        {
            get => _metricModels;
            set
            {
                _metricModels = value;
                OnPropertyChanged(nameof(MetricModels));
            }
        }

        public bool EditModeEnabled
        {
            get => _editmodeEnabled;
            set
            {
                _editmodeEnabled = value;
                // Paddings are recomputed before the notification, so a binding that reacts to
                // EditModeEnabled already sees matching paddings. This runs on every set, even
                // when the value is unchanged.
                SetPaddings();
                OnPropertyChanged(nameof(EditModeEnabled));
            }
        }

        public ICommand DeleteCommand
        {
            get => _deleteCommand;
            set
            {
                _deleteCommand = value;
                OnPropertyChanged(nameof(DeleteCommand));
            }
        }

        public ICommand AddCommand
        {
            get => _addCommand;
            set
            {
                _addCommand = value;
                OnPropertyChanged(nameof(AddCommand));
            }
        }

        public ICommand TapCommand
        {
            get => _tapCommand;
            set
            {
                _tapCommand = value;
                OnPropertyChanged(nameof(TapCommand));
            }
        }

        public ICommand LongPressCommand
        {
            get => _longPressCommand;
            set
            {
                _longPressCommand = value;
                OnPropertyChanged(nameof(LongPressCommand));
            }
        }

        public ICommand MoveCommand
        {
            get => _moveCommand;
            set
            {
                _moveCommand = value;
                OnPropertyChanged(nameof(MoveCommand));
            }
        }

        public ICommand ChangeColorCommand
        {
            get => _changeColorCommand;
            set
            {
                _changeColorCommand = value;
                OnPropertyChanged(nameof(ChangeColorCommand));
            }
        }

        public (int columns, int rows) GridSize
        {
            get => _gridSize;
            set
            {
                _gridSize = value;
                OnPropertyChanged(nameof(GridSize));
            }
        }

        public bool IsDetailedMode
        {
            get => _isDetailedMode;
            set
            {
                _isDetailedMode = value;
                OnPropertyChanged(nameof(IsDetailedMode));
            }
        }

        public bool IsBottomMenuVisible
        {
            get => _isBottomMenuVisible;
            set
            {
                // SetProperty reports whether the value changed, so paddings are recomputed only
                // on a real change.
                if (SetProperty(ref _isBottomMenuVisible, value))
                {
                    SetPaddings();
                }
            }
        }

        /// <summary>
        /// This command has no backing field and raises no change notification when assigned.
        /// </summary>
        public ICommand DisposeCommand { get; set; }

        public HomeFramePageViewModel()
        {
            // Gives both paddings their starting values from the default flags, which are both
            // false, before any binding reads them.
            SetPaddings();
        }

        /// <summary>
        /// Reads the flag properties, so it must run after the backing field of either flag has
        /// been updated.
        /// </summary>
        private void SetPaddings()
        {
            // Edit mode reduces the top padding by HomePage.DateLocationFrameHeight; otherwise the
            // full value returned by 88.OnDevice(140) is used.
            TopPadding = 88.OnDevice(140) - (EditModeEnabled ? HomePage.DateLocationFrameHeight : 0);
            // Example: with the menu hidden and edit mode off, the result is 36 + 5 + 0 = 41.
            // Showing the menu replaces the 5 with Constants.BottomMenuHeight, and edit mode adds
            // the height requested by Styles.ButtonMain.
            BottomPadding = 36 + (IsBottomMenuVisible ? Constants.BottomMenuHeight : 5)
                + (EditModeEnabled ? Styles.ButtonMain.HeightRequest : 0);
        }
    }
}
