/*
 * A first-level drill-down list of per-location statistics for the current metric, with a header
 * whose column commands re-sort the list. Populating fetches items, applies the header's current
 * sort and publishes the collection. It then notifies the scroll target and calls a download hook
 * that subclasses can override.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Common.Analytics;
using Common.Infrastructure;
using Common.Infrastructure.Interfaces;
using Common.Models;
using Common.UI.CustomControls;
using Core.Extensions;
using RealTime.Enums;
using RealTime.Helpers;
using RealTime.Infrastructure.Extensions;
using RealTime.Managers;
using RealTime.ViewModels.DrillDownBase;

namespace RealTime.ViewModels.DrillDown1
{
    [AnalyticsPage("DrillDown1")]
    public class DD1ViewModel : DDBaseViewModel
    {
        public override string PageName => "DrillDown1";

        public DD1ViewModel(INavigationService navigationService, IDialogService dialogService, MetricManager metricManager)
            : base(navigationService, dialogService, metricManager)
        {
            PageTitle = AppSettings.Instance.CurrentMetricType.GetName();

            // Each sort command passes the header's current direction flag for that column to the
            // collection's sort.
            HeaderViewModel = new DD1HeaderViewModel
            {
                LocationTimeSortCommand = new ThreadSafeCommand(() => StatisticsItems.Sort(ListIndex.LocationTime, HeaderViewModel.IsLocationTimeSortDescending)),
                ActualSortCommand = new ThreadSafeCommand(() => StatisticsItems.Sort(ListIndex.Actual, HeaderViewModel.IsActualSortDescending)),
                ForecastSortCommand = new ThreadSafeCommand(() => StatisticsItems.Sort(ListIndex.Forecast, HeaderViewModel.IsForecastSortDescending)),
                DeltaSortCommand = new ThreadSafeCommand(() => StatisticsItems.Sort(ListIndex.Delta, HeaderViewModel.IsDeltaSortDescending)),
            };
            // The initial state shows the Actual column sorted descending, and population later
            // reuses the header's SortingIndex and Descending values.
            HeaderViewModel.InvalidateArrows(ListIndex.Actual, true);

            // With both flags off, returning to this page or resuming the app does not refetch the
            // list.
            PopulateOptions.PopulateOnBack = false;
            PopulateOptions.PopulateOnResume = false;
        }

        public override int MetricId
        {
            get => base.MetricId;
            set
            {
                // The base value is set first so that GetMetricType reads the new id when the
                // header titles are refreshed.
                base.MetricId = value;
                var metricType = MetricManager.GetMetricType(MetricId);
                HeaderViewModel.InvalidateTitles(metricType, true);
            }
        }

        public ScrolledIndexPathModel CurrentIndexPath
        {
            get
            {
                // Null when there are no items yet, or -1 when the current location is absent.
                // Either case yields no scroll target.
                var itemIndex = StatisticsItems?.FindIndex(item => item.Id == AppSettings.Instance.CurrentLocation.Key);
                return itemIndex == null || itemIndex == -1
                    ? null
                    : new ScrolledIndexPathModel(itemIndex.Value, 0);
            }
        }

        protected override async Task PopulateDataAsync()
        {
            IsLoading = true;
            // The color is raised explicitly because a property-changed notification is otherwise
            // not shown for it.
            MetricColor = MetricManager.GetMetricColor(MetricId);
            OnPropertyChanged(nameof(MetricColor));
            var items = await GetItemsAsync().ConfigureAwait(false);

            IsLoading = false;
            // The collection carries its own sort delegate, so later Sort and move calls use the
            // drill-down sorting rules.
            var newItems = new SortableCollection<DDBaseItemViewModel>(items,
                (list, index, descending) => StatisticsHelper.DrillDown1SortStatistics(list, index, descending));

            if (newItems.Any())
            {
                newItems.Sort(HeaderViewModel.SortingIndex, HeaderViewModel.Descending);
            }
            else
            {
                // With no results, one placeholder item with Id -1 is inserted instead of leaving
                // the list empty.
                newItems.Add(new DDBaseItemViewModel(NavigationService, DialogService) { Id = -1 });
            }

            StatisticsItems = newItems;
            // Arrows are redrawn after StatisticsItems is replaced, and the scroll position is
            // re-raised because it depends on the new list.
            HeaderViewModel.InvalidateArrows(HeaderViewModel.SortingIndex, HeaderViewModel.Descending);
            OnPropertyChanged(nameof(CurrentIndexPath));
            StartDownloads();
        }

        /// <summary>
        /// This is the override point for choosing the data source, keyed by the metrics date and
        /// the current metric.
        /// </summary>
        protected virtual Task<IEnumerable<DDBaseItemViewModel>> GetItemsAsync()
        {
            return MetricManager.GetDD1ModelsAsync(AppSettings.Instance.DateForMetrics, MetricId);
        }

        /// <summary>
        /// No-op here; the old-API subclass uses it to queue item downloads.
        /// </summary>
        protected virtual void StartDownloads() { }
    }
}
