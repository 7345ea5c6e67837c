/*
 * Row that stands for all locations together. It has nothing of its own to download, and on
 * completion it copies in the all-locations model that MetricManager returns for the current
 * metric type.
 */
using Common.Infrastructure.Interfaces;
using RealTime.ViewModels.DrillDownBase;
using RealTime.Managers;
using System.Threading.Tasks;

namespace RealTime.ViewModels.DrillDown1
{
    public class DD1ItemAllLocationsViewModel : DD1ItemDownloadableViewModel
    {
        public DD1ItemAllLocationsViewModel(INavigationService navigationService,
            IDialogService dialogService, MetricManager metricManager)
            : base(navigationService, dialogService, metricManager)
        {           
        }
        
        public override Task Download()
        {
            return Task.CompletedTask;
        }

        public override void NotifyAboutCompletion()
        {
            DDBaseItemViewModel newModel = MetricManager.GetDD1AllLocationsDownloadedModel(AppSettings.Instance.CurrentMetricType);
            UpdateModel(newModel);
        }
    }
}
