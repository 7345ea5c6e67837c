/*
 * Backs the header row of a four-column drill-down table (location or time, actual, forecast,
 * delta), keeping a title, an arrow visibility flag, a direction flag and a sort command for each
 * column. A page assigns its own sort command to each command property, and the setter wraps it.
 * On a tap, the wrapper records the column in SortingIndex, flips that column's direction and
 * moves the visible arrow through InvalidateArrows, runs the page's command, and copies the
 * direction into Descending. SortingIndex and Descending are the values a page saves and restores;
 * the arrow and direction flags are display state.
 */
using System.Windows.Input;
using Common.Helpers;
using Common.Infrastructure;
using Common.ViewModels;
using RealTime.Enums;
using RealTime.Infrastructure.Extensions;
using Xamarin.Forms;

namespace RealTime.ViewModels.DrillDownBase
{
    public class DDBaseHeaderViewModel : BaseViewModel
    {
        /// <summary>
        /// Arrow visibility per column. InvalidateArrows shows one column's arrow and hides the
        /// other three, but the public setters below can also set these flags one by one.
        /// </summary>
        private bool _isLocationTimeIconVisible;
        private bool _isActualIconVisible;
        private bool _isForecastIconVisible;
        private bool _isDeltaIconVisible;

        /// <summary>
        /// Direction per column; true selects SortIconDesc for that column's icon. InvalidateArrows
        /// writes false straight into these fields for the three inactive columns, without change
        /// notifications.
        /// </summary>
        private bool _isLocationTimeSortDescending;
        private bool _isActualSortDescending;
        private bool _isForecastSortDescending;
        private bool _isDeltaSortDescending;

        private ICommand _locationTimeSortCommand;
        private ICommand _actualSortCommand;
        private ICommand _forecastSortCommand;
        private ICommand _deltaSortCommand;

        /// <summary>
        /// InvalidateTitles does not touch this title; the DD1 and DD2 header constructors set it.
        /// </summary>
        public virtual string LocationTimeTitle { get; protected set; }
        public virtual string ActualTitle { get; protected set; }
        public virtual string ForecastTitle { get; protected set; }
        public virtual string DeltaTitle { get; protected set; }

        /// <summary>
        /// Gets the metric's titles from GetTitles, passing whether the device is a tablet, and
        /// assigns entries 0, 1 and 2 to the actual, forecast and delta columns, so the array must
        /// hold at least three entries. These properties have no notifying setters, which is why
        /// the three change events are raised by hand.
        /// </summary>
        public void InvalidateTitles(MetricType type, bool isClockedInOnServerSide)
        {
            var titles = type.GetTitles(Device.Idiom == TargetIdiom.Tablet, isClockedInOnServerSide);
            ActualTitle = titles[0];
            ForecastTitle = titles[1];
            DeltaTitle = titles[2];
            OnPropertyChanged(nameof(ActualTitle));
            OnPropertyChanged(nameof(ForecastTitle));
            OnPropertyChanged(nameof(DeltaTitle));
        }

        public bool IsLocationTimeIconVisible
        {
            get => _isLocationTimeIconVisible;
            set
            {
                _isLocationTimeIconVisible = value;
                OnPropertyChanged(nameof(IsLocationTimeIconVisible));
            }
        }
        public bool IsActualIconVisible
        {
            get => _isActualIconVisible;
            set
            {
                _isActualIconVisible = value;
                OnPropertyChanged(nameof(IsActualIconVisible));
            }
        }
        public bool IsForecastIconVisible
        {
            get => _isForecastIconVisible;
            set
            {
                _isForecastIconVisible = value;
                OnPropertyChanged(nameof(IsForecastIconVisible));
            }
        }
        public bool IsDeltaIconVisible
        {
            get => _isDeltaIconVisible;
            set
            {
                _isDeltaIconVisible = value;
                OnPropertyChanged(nameof(IsDeltaIconVisible));
            }
        }

        /// <summary>
        /// Each icon is recomputed from its direction flag on every read, so the direction setters
        /// below raise change events for the icon names.
        /// </summary>
        public ImageSource LocationTimeIcon => _isLocationTimeSortDescending ? SortIconDesc : SortIcon;
        public ImageSource ActualIcon => _isActualSortDescending ? SortIconDesc : SortIcon;
        public ImageSource ForecastIcon => _isForecastSortDescending ? SortIconDesc : SortIcon;
        public ImageSource DeltaIcon => _isDeltaSortDescending ? SortIconDesc : SortIcon;

        public bool IsLocationTimeSortDescending
        {
            get => _isLocationTimeSortDescending;
            set
            {
                _isLocationTimeSortDescending = value;
                OnPropertyChanged(nameof(LocationTimeIcon));
            }
        }
        public bool IsActualSortDescending
        {
            get => _isActualSortDescending;
            set
            {
                _isActualSortDescending = value;
                OnPropertyChanged(nameof(ActualIcon));
            }
        }
        public bool IsForecastSortDescending
        {
            get => _isForecastSortDescending;
            set
            {
                _isForecastSortDescending = value;
                OnPropertyChanged(nameof(ForecastIcon));
            }
        }
        public bool IsDeltaSortDescending
        {
            get => _isDeltaSortDescending;
            set
            {
                _isDeltaSortDescending = value;
                OnPropertyChanged(nameof(DeltaIcon));
            }
        }

        /// <summary>
        /// The assigned command is captured and wrapped, so the getter returns the wrapper rather
        /// than the value that was set. InvalidateArrows flips the direction before the captured
        /// command runs, so a command that sorts by IsLocationTimeSortDescending uses the new
        /// direction. Descending is read back afterwards. The other three columns repeat this with
        /// indexes 1 to 3.
        /// </summary>
        public ICommand LocationTimeSortCommand
        {
            get => _locationTimeSortCommand;
            set
            {
                var locationSortCommand = value;
                _locationTimeSortCommand = new ThreadSafeCommand(() =>
                {
                    SortingIndex = 0;
                    InvalidateArrows(SortingIndex);
                    locationSortCommand.Execute(this);
                    Descending = _isLocationTimeSortDescending;
                });
                OnPropertyChanged(nameof(LocationTimeSortCommand));
            }
        }

        public ICommand ActualSortCommand
        {
            get => _actualSortCommand;
            set
            {
                var salesSortCommand = value;
                _actualSortCommand = new ThreadSafeCommand(() =>
                {
                    SortingIndex = 1;
                    InvalidateArrows(SortingIndex);
                    salesSortCommand.Execute(this);
                    Descending = _isActualSortDescending;
                });
                OnPropertyChanged(nameof(ActualSortCommand));
            }
        }

        public ICommand ForecastSortCommand
        {
            get => _forecastSortCommand;
            set
            {
                var forecastSortCommand = value;
                _forecastSortCommand = new ThreadSafeCommand(() =>
                {
                    SortingIndex = 2;
                    InvalidateArrows(SortingIndex);
                    forecastSortCommand.Execute(this);
                    Descending = _isForecastSortDescending;
                });
                OnPropertyChanged(nameof(ForecastSortCommand));
            }
        }

        public ICommand DeltaSortCommand
        {
            get => _deltaSortCommand;
            set
            {
                var deltaSortCommand = value;
                _deltaSortCommand = new ThreadSafeCommand(() =>
                {
                    SortingIndex = 3;
                    InvalidateArrows(SortingIndex);
                    deltaSortCommand.Execute(this);
                    Descending = _isDeltaSortDescending;
                });
                OnPropertyChanged(nameof(DeltaSortCommand));
            }
        }

        /// <summary>
        /// Because these are expression-bodied, every read builds the image source again through
        /// ImageSourceHelper. DD2HeaderViewModel overrides both.
        /// </summary>
        protected virtual ImageSource SortIcon => ImageSourceHelper.GetImageSource(iOSIconName: "icon_sort");
        protected virtual ImageSource SortIconDesc => ImageSourceHelper.GetImageSource(iOSIconName: "icon_sort_desc");

        /// <summary>
        /// Makes columnIndex the active sort column. Its direction becomes isDesc when that is
        /// given, or else the current direction flipped, and the other three directions are reset
        /// to false. Example: after a tap on Actual, Forecast's flag is false, so a later tap on
        /// Forecast with isDesc null flips it to true and Forecast starts descending. Indexes
        /// outside 0 to 3 change nothing.
        /// </summary>
        public void InvalidateArrows(int columnIndex, bool? isDesc = null)
        {
            switch (columnIndex)
            {
                case 0:
                    IsLocationTimeSortDescending = isDesc ?? !IsLocationTimeSortDescending;
                    _isActualSortDescending = false;
                    _isForecastSortDescending = false;
                    _isDeltaSortDescending = false;
                    // The visibility flags are rewritten only when the active column's arrow is
                    // hidden; if it already shows, the other arrows are left as they are.
                    if (!_isLocationTimeIconVisible)
                    {
                        IsLocationTimeIconVisible = true;
                        IsActualIconVisible = false;
                        IsForecastIconVisible = false;
                        IsDeltaIconVisible = false;
                    }
                    break;
                case 1:
                    _isLocationTimeSortDescending = false;
                    IsActualSortDescending = isDesc ?? !IsActualSortDescending;
                    _isForecastSortDescending = false;
                    _isDeltaSortDescending = false;
                    if (!_isActualIconVisible)
                    {
                        IsLocationTimeIconVisible = false;
                        IsActualIconVisible = true;
                        IsForecastIconVisible = false;
                        IsDeltaIconVisible = false;
                    }
                    break;
                case 2:
                    _isLocationTimeSortDescending = false;
                    _isActualSortDescending = false;
                    IsForecastSortDescending = isDesc ?? !IsForecastSortDescending;
                    _isDeltaSortDescending = false;
                    if (!_isForecastIconVisible)
                    {
                        IsLocationTimeIconVisible = false;
                        IsActualIconVisible = false;
                        IsForecastIconVisible = true;
                        IsDeltaIconVisible = false;
                    }
                    break;
                case 3:
                    _isLocationTimeSortDescending = false;
                    _isActualSortDescending = false;
                    _isForecastSortDescending = false;
                    IsDeltaSortDescending = isDesc ?? !IsDeltaSortDescending;
                    if (!_isDeltaIconVisible)
                    {
                        IsLocationTimeIconVisible = false;
                        IsActualIconVisible = false;
                        IsForecastIconVisible = false;
                        IsDeltaIconVisible = true;
                    }
                    break;
            }
        }

        /// <summary>
        /// Defaults to column 1, descending. The wrapped sort commands and
        /// DDBaseViewModel.RestoreState write these values; InvalidateArrows does not, so resetting
        /// the arrows leaves them unchanged.
        /// </summary>
        public int SortingIndex { get; set; } = 1;
        public bool Descending { get; set; } = true;
    }
}
