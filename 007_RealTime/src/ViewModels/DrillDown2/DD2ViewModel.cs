/*
 * Runs the second drill-down page, which shows one metric's time spans at the selected location as
 * a table, plus a chart for every metric. PopulateDataAsync loads statistics when needed, takes
 * one DD2MetricModel per metric and sets CurrentMetricIndex to the metric chosen at navigation.
 * Setting that index switches CurrentMetricModel, which updates color, title and info state, and
 * rebuilds the table. Header sort taps reach the constructor's commands, which sort
 * StatisticsItems by the direction the header has just flipped.
 */
using RealTime.Enums;
using RealTime.Infrastructure.Extensions;
using RealTime.ViewModels.PlotModels;
using RealTime.Managers;
using System.Threading.Tasks;
using System.Windows.Input;
using Common.Analytics;
using Common.Infrastructure;
using Common.Infrastructure.Interfaces;
using Common.UI.CustomControls;
using Core.Extensions;
using Xamarin.Forms;
using RealTime.ViewModels.DrillDownBase;
using System.Collections.Generic;
using System.Linq;

namespace RealTime.ViewModels.DrillDown2
{
    [AnalyticsPage("DrillDown2")]
    public class DD2ViewModel : DDBaseViewModel, INavigateToViewModel<DDBaseViewModel.NavigationData>
    {
        /// <summary>
        /// Starts true and is set again by RefreshCommand, so PopulateDataAsync goes to the server;
        /// it is cleared after each load.
        /// </summary>
        private bool _populateFromServer = true;
        private int _currentMetricIndex;
        private DD2MetricModel _currentMetricModel;
        private IList<DD2MetricModel> _metricModels;
        private bool _isInfoPopupVisible;
        private ICommand _showHideInfoPopupCommand;

        public DD2ViewModel(INavigationService navigationService,
            IDialogService dialogService,
            MetricManager metricManager) : base(navigationService, dialogService, metricManager)
        {
            // Each command sorts by its column index using the header's direction flag, which the
            // header wrapper has already flipped.
            HeaderViewModel = new DD2HeaderViewModel
            {
                LocationTimeSortCommand = new ThreadSafeCommand(() =>
                {
                    StatisticsItems.Sort(0, HeaderViewModel.IsLocationTimeSortDescending);
                }),
                ActualSortCommand = new ThreadSafeCommand(() =>
                {
                    StatisticsItems.Sort(1, HeaderViewModel.IsActualSortDescending);
                }),
                ForecastSortCommand = new ThreadSafeCommand(() =>
                {
                    StatisticsItems.Sort(2, HeaderViewModel.IsForecastSortDescending);
                }),
                DeltaSortCommand = new ThreadSafeCommand(() =>
                {
                    StatisticsItems.Sort(3, HeaderViewModel.IsDeltaSortDescending);
                })
            };
            PopulateOptions.PopulateOnResume = false;
            PopulateOptions.PopulateOnBack = false;
        }

        public override string PageName => "DrillDown2";
        public override Color MetricColor => CurrentMetricModel?.Color ?? Color.Transparent;

        /// <summary>
        /// A new command is built on each read. It forces the next populate to load from the
        /// server, then runs the base refresh.
        /// </summary>
        public override ICommand RefreshCommand => new ThreadSafeCommand(() =>
        {
            _populateFromServer = true;
            base.RefreshCommand?.Execute(null);
        });

        public string LocationName => AppSettings.Instance.SelectedMetricLocation.Value;

        public int CurrentMetricIndex
        {
            get => _currentMetricIndex;
            set
            {
                // Accepts only indexes within the current models; with three models, 0 to 2 pass
                // and 3 or -1 are ignored. While MetricModels is null the comparison with a null
                // count is false, so every value is ignored. An accepted index rebuilds the table
                // even when it equals the current one.
                if (value <= (MetricModels?.Count - 1) && value >= 0)
                {
                    SetProperty(ref _currentMetricIndex, value);
                    CurrentMetricModel = MetricModels?.ElementAt(_currentMetricIndex);
                    PopulateTableView();
                }
            }
        }
        public IEnumerable<DD2MetricPlotModel> PlotModels => MetricModels?.Select(x => x.PlotModel);
        public string Description => CurrentMetricModel?.MetricType.GetDescription() ?? string.Empty;
        public bool IsInfoButtonVisible => !string.IsNullOrEmpty(Description);
        public bool IsInfoPopupVisible
        {
            get => _isInfoPopupVisible;
            set => SetProperty(ref _isInfoPopupVisible, value);
        }
        public ICommand ShowHideInfoPopupCommand =>
            _showHideInfoPopupCommand ?? (_showHideInfoPopupCommand = new ThreadSafeCommand(() => IsInfoPopupVisible = !IsInfoPopupVisible));

        private DD2MetricModel CurrentMetricModel
        {
            get => _currentMetricModel;
            set
            {
                SetProperty(ref _currentMetricModel, value);
                OnPropertyChanged(nameof(MetricColor));
                PageTitle = GetMetricName(CurrentMetricModel?.MetricType ?? MetricType.Undefined);
                OnPropertyChanged(nameof(IsInfoButtonVisible));
                OnPropertyChanged(nameof(Description));
            } 
        }

        private IList<DD2MetricModel> MetricModels
        {
            get => _metricModels;
            set
            {
                SetProperty(ref _metricModels, value);
                OnPropertyChanged(nameof(PlotModels));
            }
        }

        /// <summary>
        /// Marks only the row with itemId as selected. It then finds that row's position in
        /// StartDateTime order, not in the table's sort order, so the chart bar index follows time.
        /// An id with no row, such as -1, clears the selection and passes -1 to SelectBar. Cast
        /// needs every item to be a DD2ItemViewModel, and CurrentMetricModel must be set.
        /// </summary>
        public void SelectItem(long itemId)
        {
            StatisticsItems?.Cast<DD2ItemViewModel>().ForEach(x =>
            {
                x.IsSelected = x.Id == itemId;
            });
            var index = StatisticsItems?.Cast<DD2ItemViewModel>().OrderBy(o => o.StartDateTime).ToList().FindIndex(x => x.Id == itemId) ?? -1;
            CurrentMetricModel.PlotModel.SelectBar(index);
        }

        /// <summary>
        /// Hides the base Prepare. Because this class lists INavigateToViewModel again, interface
        /// calls map to this method, which also sets the page title before any data is loaded.
        /// </summary>
        public new void Prepare(NavigationData navigationData)
        {
            base.Prepare(navigationData);
            var metricType = MetricManager.GetMetricType(MetricId);
            PageTitle = GetMetricName(metricType);
        }

        protected override async Task PopulateDataAsync()
        {
            await base.PopulateDataAsync().ConfigureAwait(false);
            // If the current location differs from the location chosen for the metric, a server
            // load is also forced.
            var differantLocations = AppSettings.Instance.CurrentLocation.Key !=
                                        AppSettings.Instance.SelectedMetricLocation.Key;
            if (_populateFromServer || differantLocations)
            {
                await MetricManager.LoadStatisticsAsync(AppSettings.Instance.SelectedMetricLocation.Key, 
                    AppSettings.Instance.DateForMetrics, isFromDD2Page: true)
                    .ConfigureAwait(false);
                _populateFromServer = false;
            }
            MetricModels = MetricManager.GetDD2Models(AppSettings.Instance.SelectedMetricLocation.Key);
            CurrentMetricIndex = MetricModels.ExIndexOf(x => x.MetricId == MetricId);
        }

        /// <summary>
        /// ActualNetSales is shown under the Sales name; every other type uses its own name.
        /// </summary>
        private static string GetMetricName(MetricType metricType) => metricType switch
        {
            MetricType.ActualNetSales => MetricType.Sales.GetName(),
            _ => metricType.GetName()
        };

        private void PopulateTableView()
        {
            // Runs against the rows still shown and clears their selection and the new model's
            // chart bar. The arrow moves to column 0 with descending set to false, but
            // SortingIndex and Descending keep their values.
            SelectItem(-1);
            HeaderViewModel.InvalidateArrows(0, false);
            HeaderViewModel.InvalidateTitles(CurrentMetricModel.MetricType, isClockedInOnServerSide: true);
            // The new collection gets the DrillDown2 comparison and is sorted by column 0;
            // StatisticsItems then copies its rows into the bound collection.
            var sortableCollection =
                new SortableCollection<DDBaseItemViewModel>(CurrentMetricModel.Items,
                    RealTime.Helpers.StatisticsHelper.DrillDown2SortStatistics);
            sortableCollection.Sort(0);
            StatisticsItems = sortableCollection;
        }
    }
}
