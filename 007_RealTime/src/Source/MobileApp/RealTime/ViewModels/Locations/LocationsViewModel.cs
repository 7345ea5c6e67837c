/*
 * Extends the shared location-selection view model with a list of navigation tabs that it gets
 * from a tab provider. The tabs are built once in the constructor and built again each time the
 * page appears. They are assigned through SetProperty so that bound views are told of the change.
 */
using System.Collections.Generic;
using Common.Analytics;
using Common.Api.Concreate;
using Common.Attributes;
using Common.DB.Concreate;
using Common.Infrastructure.DataServices.Interfaces;
using Common.Infrastructure.Interfaces;
using Common.Managers.Interfaces;
using Common.UI.Interfaces.Managers;
using Common.UI.ViewModels.SelectLocation;
using RealTime.Providers.Interfaces;

namespace RealTime.ViewModels.Locations
{
    [AnalyticsPage("SelectLocation")]
    [Navigation(IsAnimated = false)]
    public class LocationsViewModel : SelectLocationViewModel
    {
        private IList<TabViewModel> _navigationTabs;

        protected ITabNavigationModelsProvider TabNavigationModelsProvider { get; }

        public LocationsViewModel(INavigationService navigationService,
            IDialogService dialogService,
            ILocationManager locationManager,
            ILocationsService locationsService,
            LocationApiService locationApiService,
            LocationDBService locationDbService,
            ICommonCompatibilityManager commonCompatibilityManager,
            IPermissionsManager permissionsManager,
            ITabNavigationModelsProvider tabNavigationModelsProvider,
            ISettingsService settingsService,
            IServerVersionCompatibility serverVersionCompatibility)
            : base(navigationService, dialogService, locationManager, locationsService, locationApiService, locationDbService, commonCompatibilityManager, permissionsManager, settingsService,
                serverVersionCompatibility)
        {
            TabNavigationModelsProvider = tabNavigationModelsProvider;
            // The provider receives this view model. If no provider is injected, the
            // null-conditional call leaves NavigationTabs null.
            NavigationTabs = tabNavigationModelsProvider?.GetTabs(this);
        }

        public IList<TabViewModel> NavigationTabs
        {
            get => _navigationTabs;
            set => SetProperty(ref _navigationTabs, value);
        }

        public override void OnAppearing()
        {
            base.OnAppearing();

            // The base appearing logic runs first, and then the tab list is replaced with whatever
            // the provider returns at that moment.
            NavigationTabs = TabNavigationModelsProvider.GetTabs(this);
        }
    }
}
