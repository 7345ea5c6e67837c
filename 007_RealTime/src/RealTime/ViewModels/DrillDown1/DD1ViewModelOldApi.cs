/*
 * A drill-down variant whose items come from the metric manager as downloadable view models rather
 * than a fetched query. After population it queues one download per item for the current user and
 * enables notifications. When a download finishes, the matching item is moved to its sorted
 * position under the active column.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Common.Infrastructure;
using Common.Infrastructure.Interfaces;
using RealTime.Enums;
using RealTime.Managers;
using RealTime.ViewModels.DrillDownBase;

namespace RealTime.ViewModels.DrillDown1
{
    public class DD1ViewModelOldApi : DD1ViewModel
    {
        public DD1ViewModelOldApi(INavigationService navigationService, IDialogService dialogService, MetricManager metricManager)
            : base(navigationService, dialogService, metricManager)
        { }

        protected override Task<IEnumerable<DDBaseItemViewModel>> GetItemsAsync()
        {
            // The items are already cached, so the task completes synchronously.
            return Task.FromResult(MetricManager.GetDD1DownloadableModels() as IEnumerable<DDBaseItemViewModel>);
        }

        protected override void StartDownloads()
        {
            DD1ItemDownloadableViewModel firstItem = null;
            IEnumerable<DD1ItemDownloadableViewModel> items = null;
            var allItems = StatisticsItems.Cast<DD1ItemDownloadableViewModel>().ToList();
            // With two or more items the first one is queued last. For example, items A, B, C are
            // registered as B, C, A. With zero or one item, all items are registered in list
            // order.
            if (allItems.Any() && allItems.Count != 1)
            {
                firstItem = allItems.First();
                items = allItems.Skip(1);
            }
            else
            {
                items = allItems;
            }

            foreach (var item in items)
            {
                DownloadManager.RegisterDownload(AppSettings.Instance.CurrentUser.Key, item);
            }

            if (firstItem != null)
            {
                DownloadManager.RegisterDownload(AppSettings.Instance.CurrentUser.Key, firstItem);
            }

            DownloadManager.SetNotificationEnabled(AppSettings.Instance.CurrentUser.Key, true);
            // MoveItemToNewIndex is called with each finished item's id, which is cast to int.
            DownloadManager.StartDownloadsAsync(AppSettings.Instance.CurrentUser.Key, null, MoveItemToNewIndex);
        }

        private void MoveItemToNewIndex(long id)
        {
            // Columns are checked in the order LocationTime, Actual, Forecast, Delta, and the
            // first visible sort icon decides. If none is visible, the item stays where it is.
            if (HeaderViewModel.IsLocationTimeIconVisible)
            {
                StatisticsItems.MoveItemToNewIndex((int)id, ListIndex.LocationTime, HeaderViewModel.IsLocationTimeSortDescending);
            }
            else if (HeaderViewModel.IsActualIconVisible)
            {
                StatisticsItems.MoveItemToNewIndex((int)id, ListIndex.Actual, HeaderViewModel.IsActualSortDescending);
            }
            else if (HeaderViewModel.IsForecastIconVisible)
            {
                StatisticsItems.MoveItemToNewIndex((int)id, ListIndex.Forecast, HeaderViewModel.IsForecastSortDescending);
            }
            else if (HeaderViewModel.IsDeltaIconVisible)
            {
                StatisticsItems.MoveItemToNewIndex((int)id, ListIndex.Delta, HeaderViewModel.IsDeltaSortDescending);
            }
        }
    }
}
