/*
 * Builds the home flyout menu and the list of other applications the user can open. Each time menu
 * options are created, the application list is rebuilt first. The base options come next, then
 * single settings, then consolidated settings when hierarchies are available, then common actions.
 * Menu commands act on the current detail when it is a BaseHomeViewModel. Otherwise they fall back
 * to app settings or navigation, so the menu works whether or not home is showing.
 */
using Common.Analytics;
using Common.Attributes;
using Common.Infrastructure;
using Common.Infrastructure.DataServices.Interfaces;
using Common.Infrastructure.Interfaces;
using Common.Services;
using Common.UI;
using Common.UI.Infrastructure.CrossAppNavigation.Interfaces;
using Common.UI.Interfaces;
using Common.UI.ViewModels.Master;
using RealTime.Managers;
using RealTime.ViewModels.NotificationSettings;
using System.Collections.Generic;
using System.Linq;
using Core.Extensions;
using RealTime.Analytics;
using Xamarin.Forms;

namespace RealTime.ViewModels.Home.Master
{
    public class HomeMasterViewModel : MasterPageViewModel
    {
        #region properties
        
        protected ILocationsService LocationsService { get; }

        protected HierarchyManager HierarchyManager { get; }

        protected MetricManager MetricManager { get; }

        protected IApplicationsManager ApplicationsManager { get; }

        #endregion // properties
        
        #region constructors
        
        public HomeMasterViewModel(
            INavigationService navigationService,
            IDialogService dialogService,
            ILocationsService locationsService,
            IAppLinksProvider appLinksProvider,
            HierarchyManager hierarchyManager,
            IReleaseNotesProvider releaseNotesProvider,
            MetricManager metricManager,
            IApplicationsManager applicationsManager)
            : base(navigationService, dialogService, appLinksProvider, releaseNotesProvider)
        {
            LocationsService = locationsService;
            HierarchyManager = hierarchyManager;
            MetricManager = metricManager;
            ApplicationsManager = applicationsManager;
        }
        
        #endregion // constructors

        public IList<ApplicationItemViewModel> AccessibleApplications { get; private set; }

        protected override IEnumerable<MasterOptionCellViewModel> CreateMenuOptions()
        {
            // Rebuilding here keeps AccessibleApplications in step with ApplicationsManager each
            // time the menu is recreated.
            UpdateApplicationsList();
            var options = base.CreateMenuOptions();
            // The sections appear in the order they are chained here when the combined sequence is
            // enumerated.
            options = options.Concat(GetSingleSettingsOptions());
            if (HierarchyManager.IsHierarchiesAvailable)
            {
                options = options.Concat(GetConsolidatedSettingsOptions());
            }

            options = options.Concat(GetCommonOptions());
            return options;
        }

        private IEnumerable<MasterOptionCellViewModel> GetCommonOptions()
        {
            var options = Enumerable.Empty<MasterOptionCellViewModel>();
            // A header with empty text and a visible separator sets the common actions apart from
            // the settings sections above.
            options = options.Append(new MasterOptionCellViewModel(DialogService, NavigationService)
            {
                Text = string.Empty,
                IsHeaderMenu = true,
                IsSeparatorVisible = true
            });
            options = options.Append(new MasterOptionCellViewModel(DialogService, NavigationService)
            {
                Text = MobileResources.EditDashboardOptionName,
                IsSubMenu = true,
                IsSeparatorVisible = true,
                Command = new ThreadSafeCommand(async() =>
                {
                    // When home is the current detail, edit mode is switched on in place and the
                    // master is disabled. Otherwise the flag is saved in app settings before the
                    // home page is pushed.
                    if (DetailViewModel is BaseHomeViewModel homeDetailModel)
                    {
                        homeDetailModel.EditModeEnabled = true;
                        AnalyticsService.Instance.TrackScreen("EditDashboard");
                        homeDetailModel.SetMasterEnableAction(false);
                    }
                    else
                    {
                        AppSettings.Instance.IsEditModeEnabledOnHomePage = true;
                        await NavigationService.PushByAttributeAsync<HomeAttribute>().ConfigureAwait(false);
                    }
                })
            });
            options = options.Append(new MasterOptionCellViewModel(DialogService, NavigationService)
            {
                IsSubMenu = true,
                IsSeparatorVisible = true,
                Text = MobileResources.NotificationSettingsMenuItem,
                Command = new ThreadSafeCommand(async() =>
                {
                    await NavigationService.PushAsync<NotificationSettingsViewModel>().ConfigureAwait(false);
                })
            });
            return options;
        }

        private IEnumerable<MasterOptionCellViewModel> GetConsolidatedSettingsOptions()
        {
            var options = Enumerable.Empty<MasterOptionCellViewModel>();
            options = options.Append(new MasterOptionCellViewModel(DialogService, NavigationService)
            {
                Text = MobileResources.ConsolidatedSettingsHeaderName,
                IsHeaderMenu = true
            });
            options = options.Append(new SwitchOptionCellViewModel(DialogService, NavigationService)
            {
                Text = MobileResources.ConvertCurrencyOptionName,
                IsSubMenu = true,
                Command = new Command<bool?>(isEnabled =>
                {
                    // A null value always toggles the setting. Otherwise the setting changes only
                    // when the switch differs from it. Example: with the setting false, a switch
                    // value of true flips it to true, and a value of false leaves it alone. The
                    // detail is refreshed only in consolidated view.
                    if (!isEnabled.HasValue || isEnabled.Value != MetricManager.IsCurrencyConversionEnabled)
                    {
                        MetricManager.IsCurrencyConversionEnabled = !MetricManager.IsCurrencyConversionEnabled;
                        if (DetailViewModel is BaseHomeViewModel homeDetailModel && AppSettings.Instance.IsConsolidatedView)
                        {
                            homeDetailModel.RefreshCommand?.Execute(this);
                        }
                    }
                }),
                IsEnabled = MetricManager.IsCurrencyConversionEnabled
            });
            return options;
        }

        private IEnumerable<MasterOptionCellViewModel> GetSingleSettingsOptions()
        {
            var options = Enumerable.Empty<MasterOptionCellViewModel>();
            options = options.Append(new MasterOptionCellViewModel(DialogService, NavigationService)
            {
                Text = MobileResources.SingleSettingsHeaderName,
                IsHeaderMenu = true
            });
            options = options.Append(new SwitchOptionCellViewModel(DialogService, NavigationService)
            {
                Text = MobileResources.DetailedModeOptionName,
                IsSubMenu = true,
                Command = new Command<bool?>(isEnabled =>
                {
                    // The comparison is made against app settings even when home is current. A
                    // null value passes the check but sets nothing in either branch.
                    if (!isEnabled.HasValue || isEnabled.Value != AppSettings.Instance.IsDetailedModeEnabledOnHomePage)
                    {
                        if (DetailViewModel is BaseHomeViewModel homeDetailModel)
                        {
                            // With home current, the value goes to the detail's IsDetailedMode
                            // instead of straight to app settings.
                            if (isEnabled != null)
                                homeDetailModel.IsDetailedMode = isEnabled.Value;
                        }
                        else
                        {
                            if (isEnabled != null)
                                AppSettings.Instance.IsDetailedModeEnabledOnHomePage = isEnabled.Value;
                        }
                    }
                }),
                IsEnabled = AppSettings.Instance.IsDetailedModeEnabledOnHomePage
            });
            return options;
        }

        private void UpdateApplicationsList()
        {
            // ToList materializes the projection, so each rebuild gives every application one
            // command, and each command captures its own appType.
            AccessibleApplications = ApplicationsManager.AccessibleApplications
                .Select(appType => new ApplicationItemViewModel
                {
                    ApplicationType = appType,
                    Command = new ThreadSafeCommand( async () =>
                    {
                        // The flyout closes before the detail shows its loading state.
                        CloseMasterCommand?.Execute(null);
                        try
                        {
                            DetailViewModel.IsLoading = true;
                            // If the application can be opened, it is launched for the current
                            // location's id and a navigation event is tracked. Otherwise an update
                            // prompt is shown.
                            if(await ApplicationsManager.CanOpenAsync(appType).ConfigureAwait(false))
                            {
                                await ApplicationsManager.OpenAsync(appType, LocationsService.GetCurrentLocation().Id)
                                                         .ConfigureAwait(false);
                                AnalyticsService.Instance.TrackEvent(
                                    new CrossAppNavigationEvent($"Navigate_To_{appType.ToString()}"));
                            }
                            else
                            {
                                await ApplicationsManager.UpdateWithPromptAsync(appType).ConfigureAwait(false);
                            }
                        }
                        finally
                        {
                            // Runs in finally, so the loading state is cleared even when opening
                            // or prompting throws.
                            DetailViewModel.IsLoading = false;
                        }
                    })
                })
                .ToList();
            OnPropertyChanged(nameof(AccessibleApplications));
        }
    }
}
