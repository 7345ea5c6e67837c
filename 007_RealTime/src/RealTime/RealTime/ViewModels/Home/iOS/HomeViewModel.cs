/*
 * Supplies the iOS home detail view model. It adds no behavior of its own and passes its six
 * dependencies unchanged to BaseHomeViewModel. Its attributes mark it as home, associate it with
 * HomeMasterViewModel through the Detail attribute, and give it the analytics name "Home".
 */
using Common.Analytics;
using Common.Attributes;
using Common.Infrastructure;
using Common.Infrastructure.DataServices.Interfaces;
using Common.Infrastructure.Interfaces;
using Core.Extensions;
using RealTime.DB.Models;
using RealTime.Managers;
using RealTime.Providers.Interfaces;
using RealTime.ViewModels.DrillDown2;
using RealTime.ViewModels.DrillDownBase;
using RealTime.ViewModels.EditMetrics;
using RealTime.ViewModels.Home.Master;
using Xamarin.Forms;

namespace RealTime.ViewModels.Home.iOS
{
    [Home]
    [Detail(typeof(HomeMasterViewModel))]
    [AnalyticsPage("Home")]
    public class HomeViewModel : BaseHomeViewModel
    {
        #region constructors

        /// <summary>
        /// The injected services are only forwarded; nothing is stored or initialized here.
        /// </summary>
        public HomeViewModel(
            INavigationService navigationService,
            IDialogService dialogService,
            ISettingsService settingsService,
            MetricManager metricService,
            HierarchyManager hierarchyManager,
            ITabNavigationModelsProvider tabNavigationModelsProvider)
            : base(navigationService, dialogService, settingsService, metricService, hierarchyManager, tabNavigationModelsProvider)
        {
        }

        #endregion // constructors
    }
}
