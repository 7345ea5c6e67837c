/*
 * Switches the app's active location or server session, applies the server's answer to
 * permissions, server version, stored settings and the shared app state, and then routes the user
 * onward. SelectLocation runs SetLocationAsync on a background task. That method calls the login
 * API, passes the result through ApplySessionSettings and refreshes feature flags. On success,
 * SelectLocation marks the location as set, checks the login permission and opens either the
 * release notes or the start page. ChangeUserSessionAsync instead takes a finished session from
 * the caller, logs out the current user, rewrites the server and session settings, and reuses
 * ApplySessionSettings. Subclasses can override the start page, the permission check and a hook
 * that runs after selection.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Common.Analytics;
using Common.Api;
using Common.Api.Abstract;
using Common.Api.Interfaces;
using Common.Api.Models.Login;
using Common.Attributes;
using Common.DB.Concreate;
using Common.DB.Interfaces;
using Common.DB.Models;
using Common.Enums;
using Common.Helpers;
using Common.Infrastructure;
using Common.Infrastructure.DataServices.Interfaces;
using Common.Infrastructure.Extensions;
using AppState = Common.Infrastructure.AppState;
using Common.Infrastructure.Interfaces;
using Common.Infrastructure.Interfaces.PushNotifications;
using Common.Managers.Interfaces;
using Common.Resources;
using Common.Services;
using Common.UI.Interfaces;
using Common.UI.Interfaces.Managers;
using Xamarin.Forms;

namespace Common.UI.Managers
{
    /// <summary>
    /// Every dependency comes in through the constructor and is held in a protected property with a
    /// private setter, so subclasses can read the services but cannot replace them.
    /// </summary>
    public class LocationManager : ILocationManager
    {
        protected IReleaseNotesProvider ReleaseNotesProvider
        {
            get;
            private set;
        }

        protected INavigationService NavigationService
        {
            get;
            private set;
        }

        protected IDialogService DialogService
        {
            get;
            private set;
        }

        protected IUserDBService UserDbService
        {
            get;
            private set;
        }

        protected ILoginApiService LoginApiService
        {
            get;
            private set;
        }

        protected ILoginService LoginService
        {
            get;
            private set;
        }

        protected LocationDBService LocationDbService
        {
            get;
            private set;
        }

        protected ISettingsService SettingsService
        {
            get;
            private set;
        }

        protected IAppSettingsManager AppSettingsManager
        {
            get;
            private set;
        }

        protected ILocationsService LocationsService
        {
            get;
            private set;
        }

        protected IAppLinksProvider AppLinksProvider
        {
            get;
            private set;
        }

        protected IServerVersionInitializer ServerVersionInitializer
        {
            get;
            private set;
        }

        protected IAppVersionService AppVersionService
        {
            get;
            private set;
        }

        protected IServerVersionCompatibility ServerVersionCompatibility
        {
            get;
            private set;
        }

        protected ICommonCompatibilityManager CommonCompatibilityManager
        {
            get;
            private set;
        }

        protected IMessagingService MessagingService
        {
            get;
            private set;
        }

        protected IFeaturesConfigurationManager FeaturesConfigurationManager
        {
            get;
            private set;
        }

        protected IPermissionsManager PermissionsManager
        {
            get;
            private set;
        }

        protected ILoginApiService_06_60 LoginApiService0660
        {
            get;
            private set;
        }

        protected IPushNotificationHandler PushNotificationHandler
        {
            get;
            private set;
        }

        /// <summary>
        /// Only stores the services; nothing is called on them here.
        /// </summary>
        public LocationManager(INavigationService navigationService,
            IDialogService dialogService,
            IUserDBService userDbService,
            ILoginApiService loginApiService,
            ILoginService loginService,
            LocationDBService locationDbService,
            ISettingsService settingsService,
            IAppSettingsManager appSettingsManager,
            ILocationsService locationsService,
            IAppLinksProvider appLinksProvider,
            IServerVersionInitializer serverVersionInitializer,
            IAppVersionService appVersionService,
            IServerVersionCompatibility serverVersionCompatibility,
            ICommonCompatibilityManager commonCompatibilityManager,
            IReleaseNotesProvider releaseNotesProvider,
            IMessagingService messagingService,
            IFeaturesConfigurationManager featuresConfigurationManager,
            IPermissionsManager permissionsManager,
            ILoginApiService_06_60 loginApiService_06_60,
            IPushNotificationHandler pushNotificationHandler)
        {
            ServerVersionCompatibility = serverVersionCompatibility;
            CommonCompatibilityManager = commonCompatibilityManager;
            ReleaseNotesProvider = releaseNotesProvider;
            LoginApiService0660 = loginApiService_06_60;
            PushNotificationHandler = pushNotificationHandler;
            NavigationService = navigationService;
            DialogService = dialogService;
            UserDbService = userDbService;
            LoginApiService = loginApiService;
            LoginService = loginService;
            LocationDbService = locationDbService;
            SettingsService = settingsService;
            AppSettingsManager = appSettingsManager;
            LocationsService = locationsService;
            AppLinksProvider = appLinksProvider;
            AppVersionService = appVersionService;
            ServerVersionInitializer = serverVersionInitializer;
            MessagingService = messagingService;
            FeaturesConfigurationManager = featuresConfigurationManager;
            PermissionsManager = permissionsManager;
        }

        /// <summary>
        /// Returns true only when the server accepts the location, the server version meets the
        /// minimum, and the user may log in to the application. AppSettingsManager.LocationIsSet
        /// runs before the permission check, so a false result from that check still leaves the
        /// location marked as set.
        /// </summary>
        public async Task<bool> SelectLocation(long id, bool checkHostAccess = true)
        {
            // checkHostAccess is passed unchanged to the login API; Task.Run starts the location
            // switch off the caller's thread.
            var result = await Task.Run(() => SetLocationAsync(id, checkHostAccess)).ConfigureAwait(false);
            if (result)
            {
                AppSettingsManager.LocationIsSet();

                if (await CanApplicationLogin().ConfigureAwait(false))
                {
                    await OnLocationSelectedAsync().ConfigureAwait(false);

                    // The release notes page replaces the start page for this one navigation. In
                    // both cases RemoveAll and the push handler run only after the new page has
                    // been pushed.
                    if (IsReleaseNotesAvailable)
                    {
                        await NavigationService.PushByAttributeAsync<ReleaseNotesAttribute>().ConfigureAwait(false);
                    }
                    else
                    {
                        await NavigateToStartPageAsync().ConfigureAwait(false);
                    }

                    NavigationService.RemoveAll(false);
                    await PushNotificationHandler.HandleAsync().ConfigureAwait(false);

                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Throws ArgumentNullException for a null session. Unlike SelectLocation, it reports no
        /// outcome and performs no navigation.
        /// </summary>
        public async Task ChangeUserSessionAsync(LoginResultApiModel sessionData, string serverUrl)
        {
            if (sessionData == null)
            {
                throw new ArgumentNullException(nameof(sessionData));
            }

            // RememberMe is read before LogoutAsync so that the value can be passed to
            // SaveLoggedInUserData later; a null current user counts as false.
            bool rememberMe = LoginService.CurrentUser?.RememberMe == true;
            await LoginService.LogoutAsync().ConfigureAwait(false);

            SettingsService.SetServerUrl(serverUrl);
            // The stored server version is cleared, so that the version initialized from this
            // session replaces the one from the previous server.
            SettingsService.SetSetting(SettingType.ServerVersion, null);

            SettingsService.SetSetting(SettingType.SessionIdUTF, sessionData.SessionState.SessionIdUtf);
            SettingsService.SetSetting(SettingType.SiteName, sessionData.SiteInfo.SiteName);

            // The session id goes both into settings and into the static ApiService.SessionIdUTF.
            // ApplySessionSettings later copies the static value back into settings.
            ApiService.SessionIdUTF = sessionData.SessionState.SessionIdUtf;

            sessionData.ApplyServerSettings();

            // Permissions and server version must be initialized before IsCompatibleWithMinimal is
            // read below. ApplySessionSettings initializes them again when the session reports
            // Success.
            PermissionsManager.Initialize(sessionData.SessionState?.SessionUser?.PermissionList);
            ServerVersionInitializer.Initialize(sessionData.GetServerVersion(ServerVersionCompatibility));

            // With an incompatible server, no user data is saved and an error title and message
            // are sent on the business-layer error channel. Because ApplySessionSettings also
            // requires compatibility, it then shows its own error alert as well.
            if (ServerVersionCompatibility.IsCompatibleWithMinimal)
            {
                LoginService.SaveLoggedInUserData(sessionData.SessionState.SessionUser.Username, rememberMe,
                    sessionData.SessionState.LocationId, sessionData.GetLocations());
            }
            else
            {
                var loginErrorNotification = new NotificationArguments<(string Title, string Message)>
                {
                    Argument = (CommonResources.ErrorTitle,
                        sessionData.GetErrorMessage(ServerVersionCompatibility))
                };

                MessagingService.Send(this, MessagingCenterKey.BusinessLayerErrorMessageKey.ToString(), loginErrorNotification);
            }

            await ApplySessionSettings(sessionData).ConfigureAwait(false);

            // A null result also enters this branch, because a lifted comparison of null with 0 is
            // not equal.
            var lastLoggedInUser = UserDbService.GetLastLoggedInUser();
            if (lastLoggedInUser?.UserId != 0)
            {
                AnalyticsService.Instance.TrackEvent(new LogInEvent(true)
                {
                    LocationName = LocationsService.GetCurrentLocation()?.Name
                });
                AnalyticsService.SetUser();
                AnalyticsService.Instance.UpdateUserProperties();
            }

            // The post-selection hook and the push handler run only when the login permission
            // check passes.
            AppSettingsManager.LocationIsSet();
            if (await CanApplicationLogin().ConfigureAwait(false))
            {
                await OnLocationSelectedAsync().ConfigureAwait(false);
                await PushNotificationHandler.HandleAsync().ConfigureAwait(false);
            }
        }

        /// <summary>
        /// The result comes entirely from ApplySessionSettings. Feature flags are reset to their
        /// defaults and then force-updated whether or not the switch succeeded.
        /// </summary>
        public async Task<bool> SetLocationAsync(long locationId, bool checkHostAccess)
        {
            var loginResult = await LoginApiService.SetLocationAsync(locationId, checkHostAccess).ConfigureAwait(false);

            bool success = await ApplySessionSettings(loginResult).ConfigureAwait(false);

            FeaturesConfigurationManager.ResetFeaturesToDefault();
            await FeaturesConfigurationManager.UpdateFeaturesIfNeededAsync(useForceUpdate: true).ConfigureAwait(false);

            return success;
        }

        /// <summary>
        /// Repeats the location call for the current location with the host access check turned on.
        /// Unlike SetLocationAsync, it does not reset features before the forced update; the
        /// positional true is the useForceUpdate argument named above.
        /// </summary>
        public async Task<bool> UpdateConfigurationAfterAppUpdating()
        {
            var locationId = LocationsService.GetCurrentLocation().Id;

            var loginResult = await LoginApiService.SetLocationAsync(locationId, true).ConfigureAwait(false);

            bool success = await ApplySessionSettings(loginResult).ConfigureAwait(false);

            await FeaturesConfigurationManager.UpdateFeaturesIfNeededAsync(true).ConfigureAwait(false);

            return success;
        }

        /// <summary>
        /// The default start page is the one registered under HomeAttribute; subclasses may choose
        /// another.
        /// </summary>
        protected virtual async Task NavigateToStartPageAsync()
        {
            await NavigationService.PushByAttributeAsync<HomeAttribute>().ConfigureAwait(false);
        }

        /// <summary>
        /// Reads the flag set by the latest PermissionsManager.Initialize call. When login is
        /// denied, it waits for the permissions alert to complete and then returns false.
        /// </summary>
        protected virtual async Task<bool> CanApplicationLogin()
        {
            var canAppLogin = PermissionsManager.CanApplicationLogin;

            if (!canAppLogin)
            {
                await DialogService.DisplayAlert(CommonResources.PermissionsTitle,
                    CommonResources.HasNoPermissions, CommonResources.OkButton).ConfigureAwait(false);
            }

            return canAppLogin;
        }

        /// <summary>
        /// An empty hook by default. Callers invoke it only after the permission check passes and,
        /// in SelectLocation, before any navigation.
        /// </summary>
        protected virtual Task OnLocationSelectedAsync()
        {
            return Task.CompletedTask;
        }

        /// <summary>
        /// Applies server settings only when the API reports Success. The returned success also
        /// requires minimal compatibility, so a successful call to a server that is too old still
        /// returns false and shows the error alert.
        /// </summary>
        private async Task<bool> ApplySessionSettings(LoginResultApiModel loginResult)
        {
            if (loginResult.Success)
            {
                loginResult.ApplyServerSettings();

                PermissionsManager.Initialize(loginResult.SessionState?.SessionUser?.PermissionList);
                // The compatibility check below reads the version set here, so this line must stay
                // above it.
                ServerVersionInitializer.Initialize(loginResult.GetServerVersion(ServerVersionCompatibility));
                SettingsService.SetJsonSetting(SettingType.ApplicationSubscriptions, loginResult.Subscriptions);
                SettingsService.SetJsonSetting(SettingType.CompanyType, loginResult.CompanyType);
            }

            bool success = loginResult.Success && ServerVersionCompatibility.IsCompatibleWithMinimal;

            if (success)
            {
                // The device is registered for push before any user data or app state is written.
                await LoginApiService0660.RegisterDeviceForPushAsync().ConfigureAwait(false);

                var sessionData = loginResult.SessionState;
                // The last user is read before Update, so the check below sees the stored user
                // from before this session. A stored UserId of 0 tracks a LogInEvent; a null user
                // compares as not equal to 0 and tracks nothing.
                var lastLoggedInUser = UserDbService.GetLastLoggedInUser();

                UserDbService.Update(loginResult.SessionState.LocationId, sessionData.SessionUser.UserFullName,
                    sessionData.SessionUser.UserId);

                if (lastLoggedInUser?.UserId == 0)
                {
                    AnalyticsService.Instance.TrackEvent(new LogInEvent(true) { LocationName = sessionData.LocationName });
                }

                // Stores the static ApiService.SessionIdUTF, not a value taken from loginResult.
                SettingsService.SetSetting(SettingType.SessionIdUTF, ApiService.SessionIdUTF);

                string siteName = loginResult.SiteInfo?.SiteName;
                SettingsService.SetSetting(SettingType.SiteName, siteName);
#pragma warning disable CS0618
                if (!string.IsNullOrWhiteSpace(siteName))
                {
                    var abbiUserId = $"{sessionData.SessionUser.UserId}#{siteName}";
                    DependencyService.Get<IAbbiService>().Start(abbiUserId);
                }
#pragma warning restore CS0618

                // The shared settings singleton receives the user and location as id and
                // display-name pairs.
                AppState.BaseAppSettings.Instance.CurrentUser =
                    new KeyValuePair<long, string>(sessionData.SessionUser.UserId, sessionData.SessionUser.UserFullName);
                AppState.BaseAppSettings.Instance.CurrentLocation =
                    new KeyValuePair<long, string>(sessionData.LocationId, sessionData.LocationName);

                AppState.BaseAppSettings.Instance.NumberFormat = NumberFormatHelper.GetNumberFormatInfo(
                    sessionData.CurrencySymbol, sessionData.DecimalPoint, sessionData.GroupingSeparator);

                // A null or empty server date format falls back to the current culture's short
                // date pattern.
                AppState.BaseAppSettings.Instance.LocationDateFormat = string.IsNullOrEmpty(
                    sessionData.DateFormat)
                        ? System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat.ShortDatePattern
                        : sessionData.DateFormat;

                AppState.BaseAppSettings.Instance.LocationCode = sessionData.LocationCode;
                // Location switching is offered only when more than one location exists: a count
                // of 1 gives false.
                AppState.BaseAppSettings.Instance.CanShowSelectLocation = LocationsService.LocationsCount > 1;
                AppState.BaseAppSettings.Instance.BusinessDayBeginTime = sessionData.BusinessDayBeginTime;
                AppState.BaseAppSettings.Instance.FranchiseId = sessionData.FranchiseId;

                AppLinksProvider.SetLinks(loginResult.ConditionsOfUse, loginResult.PrivacyNotice);
            }
            else
            {
                // The failure alert is posted to the main thread and is not awaited, so false is
                // returned without waiting for the dialog.
                Device.BeginInvokeOnMainThread(async () =>
                {
                    await DialogService.DisplayAlert(CommonResources.ErrorTitle,
                        loginResult.GetErrorMessage(ServerVersionCompatibility), CommonResources.OkButton).ConfigureAwait(false);
                });
            }

            return success;
        }

        /// <summary>
        /// True only for a new install or an updated app that also has release notes. An update
        /// with no notes gives false, and SelectLocation opens the start page.
        /// </summary>
        private bool IsReleaseNotesAvailable =>
            (AppVersionService.IsNewInstall || AppVersionService.IsUpdatedApp) && ReleaseNotesProvider.ReleaseNotesExist;
    }
}
