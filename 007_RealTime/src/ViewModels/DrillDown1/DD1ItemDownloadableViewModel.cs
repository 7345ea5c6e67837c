/*
 * Row of the first drill-down table that takes part in downloads. Download asks MetricManager to
 * load statistics for the row's Id. NotifyAboutCompletion reads the model MetricManager returns
 * for that Id and the current metric type and copies its values into the row. InnerCacheID exposes
 * the same Id.
 */
using Common.Enums;
using Common.Infrastructure.Interfaces;
using RealTime.ViewModels.DrillDownBase;
using RealTime.Managers;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace RealTime.ViewModels.DrillDown1
{
    public class DD1ItemDownloadableViewModel : DD1ItemViewModel, IDownloadItem
    {
        public DD1ItemDownloadableViewModel(INavigationService navigationService,
            IDialogService dialogService, MetricManager metricManager)
            : base(navigationService, dialogService)
        {
            MetricManager = metricManager;
        }

        protected MetricManager MetricManager { get; }

        public virtual async Task Download()
        {
            await MetricManager.LoadStatisticsAsync(Id, false).ConfigureAwait(false);
        }
        
        public virtual void NotifyAboutCompletion()
        {
            DDBaseItemViewModel newModel = MetricManager.GetDD1DownloadedModel(Id, AppSettings.Instance.CurrentMetricType);
            UpdateModel(newModel);
        }

        /// <summary>
        /// A null model leaves the values as they were, but the three string change events are
        /// still raised. The numeric values are updated without notifications.
        /// </summary>
        protected void UpdateModel(DDBaseItemViewModel newItem)
        {
            if (newItem != null)
            {
                ActualString = newItem.ActualString;
                ForecastString = newItem.ForecastString;
                DeltaString = newItem.DeltaString;
                ActualValue = newItem.ActualValue;
                ForecastValue = newItem.ForecastValue;
                DeltaValue = newItem.DeltaValue;
            }
            OnPropertyChanged(nameof(ActualString));
            OnPropertyChanged(nameof(ForecastString));
            OnPropertyChanged(nameof(DeltaString));
        }

        public long InnerCacheID => Id;
        public DownloadItemState State { get; set; }
    }
}
