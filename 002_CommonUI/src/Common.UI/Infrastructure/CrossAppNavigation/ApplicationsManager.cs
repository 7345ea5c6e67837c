/*
 * Opens sibling apps through deep links, checks which of them the user may use, and sends the user
 * to the store to install them. Each open fills the injected NavigationUriBuilder's properties
 * before Build. Open and CanOpenAsync set only ApplicationType, so the builder's other properties
 * keep whatever was last assigned on that instance. OpenAsync first asks the login API for a
 * session in the target app and passes it to the target inside the URI. Accessibility combines a
 * stored subscription map with permission flags.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Common.Api.Interfaces;
using Common.Api.Models.Login;
using Common.Enums;
using Common.Infrastructure.DataServices.Interfaces;
using Common.Infrastructure.Extensions;
using Common.Infrastructure.Interfaces;
using Common.Managers.Interfaces;
using Common.UI.Infrastructure.CrossAppNavigation.Interfaces;
using Core.Extensions;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace Common.UI.Infrastructure.CrossAppNavigation
{
    internal class ApplicationsManager : IApplicationsManager
    {
        /// <summary>
        /// Store ids used only by UpdateWithPromptAsync. An app without an entry here gets no
        /// update prompt.
        /// </summary>
        private static readonly Dictionary<ApplicationType, (string iOSAppId, string androidAppId)> _appIds =
            new Dictionary<ApplicationType, (string, string)>
            {
                { ApplicationType.Counter, ("COUNTER_APP_STORE_ID", "com.quavito.InventoryMobile.Android") },
                { ApplicationType.Reconciler, ("RECONCILER_APP_STORE_ID", "com.quavito.reconciler") },
            };

        private const string AppStorePrefix = "https://apps.apple.com/app/id";
        /// <summary>
        /// The market: scheme is tried first on non-iOS platforms. The https Play URL is used when
        /// nothing can handle that scheme.
        /// </summary>
        private const string PlayMarketPrefix = "market://details?id=";
        private const string GooglePlayPrefix = "https://play.google.com/store/apps/details?id=";
	    
	    public ApplicationsManager(ISettingsService settingsService, ILoginApiService loginApiService, 
            INavigationUriBuilder navigationUriBuilder, IDialogService dialogService, 
            IPermissionsManager permissionsManager)
	    {
	        SettingsService = settingsService;
            LoginApiService = loginApiService;
            NavigationUriBuilder = navigationUriBuilder;
            DialogService = dialogService;
            PermissionsManager = permissionsManager;
        }

        protected ISettingsService SettingsService { get; }

        protected ILoginApiService LoginApiService { get; }

        protected INavigationUriBuilder NavigationUriBuilder { get; }

        protected IPermissionsManager PermissionsManager { get; }

        protected IDialogService DialogService { get; }

        /// <summary>
        /// A missing company type setting reads as null and fails the Vendor comparison. Both
        /// permission flags must also be set.
        /// </summary>
        public bool IsConfigurationForCreateVOAvailable => SettingsService.GetJsonSetting<CompanyType?>(SettingType.CompanyType) == CompanyType.Vendor &&
                                                           PermissionsManager.Permissions.HasFlag(PermissionTypes.ManageApProcessedSalesInvoices) &&
                                                           PermissionsManager.Permissions.HasFlag(PermissionTypes.ManageVendorOrders);

        /// <summary>
        /// The array is rebuilt on every read, so each read sees the current settings and
        /// permissions.
        /// </summary>
        public IEnumerable<ApplicationType> AccessibleApplications =>
            ((ApplicationType[]) Enum.GetValues(typeof(ApplicationType)))
                .Cast<ApplicationType>()
                .Where(IsApplicationAccessible)
                .ToArray();

        /// <summary>
        /// Only ApplicationType is changed, so the checked URI carries any server, session or
        /// params left in the builder from an earlier call.
        /// </summary>
        public async Task<bool> CanOpenAsync(ApplicationType application)
        {
            NavigationUriBuilder.ApplicationType = application;
            var navigationUri = NavigationUriBuilder.Build();
            var canOpen = await Launcher
                .CanOpenAsync(navigationUri)
                .ConfigureAwait(false);
            return canOpen;
        }

        public async Task OpenAsync(ApplicationType application, long locationId, IList<object> navigationParams = null,
            string navigationData = null)
        {
            var serverUrl = SettingsService.GetSetting(SettingType.ServerUrl);

            var sessionData = await LoginApiService.CreateOtherAppSession(application, locationId).ConfigureAwait(false);
            if (sessionData.Success)
            {
                // With five locations [A,B,C,D,E] and current C: removing C leaves [A,B,D,E],
                // RemoveRange trims it to [A], and the insert gives [C,A]. Lists of two or fewer
                // entries are left as they are.
                if (sessionData.LoginLocations.Count > 2)
                {
                    var location = sessionData.LoginLocations.FirstOrDefault(loc => loc.LocationId == sessionData.SessionState.LocationId);
                    sessionData.LoginLocations.Remove(location);
                    sessionData.LoginLocations?.RemoveRange(1, sessionData.LoginLocations.Count-1);
                    sessionData.LoginLocations.Insert(0, location);
                }
                // All five builder properties are set here, so the URI reflects only this call's
                // server URL, session, params and data. When the session request fails, nothing is
                // opened.
                NavigationUriBuilder.ApplicationType = application;
                NavigationUriBuilder.ServerUrl = serverUrl;
                NavigationUriBuilder.UserSession = sessionData;
                NavigationUriBuilder.NavigationParams = navigationParams;
                NavigationUriBuilder.NavigationData = navigationData;

                var navigationUri = NavigationUriBuilder.Build();
                // The launcher call runs on the main thread, and the returned task is awaited.
                await Device.InvokeOnMainThreadAsync(() => Launcher.OpenAsync(navigationUri))
                    .ConfigureAwait(false);
            }
        }

        /// <summary>
        /// Fire-and-forget: the method returns before the app opens, and a failure of OpenAsync is
        /// not observed here.
        /// </summary>
        public void Open(ApplicationType application)
        {
            NavigationUriBuilder.ApplicationType = application;
            var navigationUri = NavigationUriBuilder.Build();
            Device.BeginInvokeOnMainThread(() => Launcher.OpenAsync(navigationUri));
        }

        public bool IsApplicationAccessible(ApplicationType application)
        {
            var applications = SettingsService.GetJsonSetting<Dictionary<ApplicationType, bool>>(SettingType.ApplicationSubscriptions);
            // A missing subscription map, a missing key or a false value all count as not
            // subscribed.
            var enabled = applications != null && applications.TryGetValue(application, out var value) && value;
            // Only Counter and Reconciler can be accessible, each needing its own permission flag.
            // Every other type returns false, so AccessibleApplications holds at most these two.
            switch (application)
            {
                case ApplicationType.Counter:
                    return enabled && PermissionsManager.Permissions.HasFlag(PermissionTypes.ManageCounts);
                case ApplicationType.Reconciler:
                    return enabled && PermissionsManager.Permissions.HasFlag(PermissionTypes.ManageCheckReconciliations);
                default:
                    return false;
            }
        }

        public async Task UpdateWithPromptAsync(ApplicationType application)
        {
            // Only apps listed in _appIds get a prompt. For any other type the method returns
            // without showing a dialog.
            if (_appIds.ContainsKey(application))
            {
                var ids = _appIds[application];
                // The app's enum name is placed into UpdateAppText, e.g. "Counter".
                var text = string.Format(System.Globalization.CultureInfo.InvariantCulture, CommonResources.UpdateAppText, application.ToString());
                var okPressed = await DialogService.DisplayAlert(CommonResources.UpdateAppTitle, text, CommonResources.InstallButton, CommonResources.CancelButton)
                                   .ConfigureAwait(false);
                if (okPressed) 
                {
                    // iOS always opens the App Store https link. Other platforms try the market:
                    // URI and fall back to the Google Play https URL when it cannot be opened.
                    if (Device.RuntimePlatform == Device.iOS)
                    {
                        var uri = new Uri(AppStorePrefix + ids.iOSAppId);
                        await Device.InvokeOnMainThreadAsync(() => Launcher.OpenAsync(uri))
                                    .ConfigureAwait(false);
                    }
                    else
                    {
                        var uri = new Uri(PlayMarketPrefix + ids.androidAppId);
                        var canOpen = await Launcher.CanOpenAsync(uri).ConfigureAwait(false);
                        if (canOpen)
                        {
                            await Device.InvokeOnMainThreadAsync(() => Launcher.OpenAsync(uri))
                                        .ConfigureAwait(false);
                        }
                        else
                        {
                            uri = new Uri(GooglePlayPrefix + ids.androidAppId);
                            await Device.InvokeOnMainThreadAsync(() => Launcher.OpenAsync(uri))
                                        .ConfigureAwait(false);
                        }
                    }
                }
            }
        }
    }
}
