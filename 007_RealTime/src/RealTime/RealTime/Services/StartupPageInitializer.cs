/*
 * Picks the first page the app shows at startup and rebuilds the saved navigation stack. When
 * notification data is present, it opens the login page, hands off to the push handler and skips
 * page restore. Otherwise it reads the stored page records and places the top page: release notes,
 * a restored page or login. It then restores the pages beneath it, clears the stored state, and
 * either starts notifications or asks the user to allow them. One mutable list of records passes
 * from the top-page step to the stack step, so the two must run in that order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Common.Enums;
using Common.Helpers;
using Common.Infrastructure;
using Common.Infrastructure.DataServices.Interfaces;
using Common.Infrastructure.Interfaces;
using Common.Infrastructure.Interfaces.PushNotifications;
using Common.Infrastructure.PageRestore;
using Common.Infrastructure.PageRestore.Interfaces;
using Common.UI.Interfaces;
using Common.UI.ViewModels.ReleaseNotes;
using Xamarin.Forms;
using RealTime.ViewModels.Clarification;
using RealTime.ViewModels.Login;
using SettingType = Common.Enums.SettingType;

namespace RealTime.Services
{
    internal class StartupPageInitializer : IStartupPageInitializer
    {
        protected INavigationService NavigationService { get; }
        protected IPageRestoreService PageRestoreService { get; }
        protected IPagesStateStorage PageStateStorage { get; }
        protected IPushNotificationHandler PushNotificationHandler { get; }
        protected ISettingsService SettingsService { get; }
        protected INotificationServiceInitializer NotificationServiceInitializer { get; }
        protected IReleaseNotesProvider ReleaseNotesProvider { get; }
        protected IAppVersionService AppVersionService { get; }

        public StartupPageInitializer(
            INavigationService navigationService,
            IPageRestoreService pageRestoreService,
            IPagesStateStorage pagesStateStorage,
            IPushNotificationHandler pushNotificationHandler,
            ISettingsService settingsService,
            INotificationServiceInitializer notificationServiceInitializer,
            IReleaseNotesProvider releaseNotesProvider,
            IAppVersionService appVersionService)
        {
            NavigationService = navigationService;
            PageRestoreService = pageRestoreService;
            PageStateStorage = pagesStateStorage;
            PushNotificationHandler = pushNotificationHandler;
            SettingsService = settingsService;
            NotificationServiceInitializer = notificationServiceInitializer;
            ReleaseNotesProvider = releaseNotesProvider;
            AppVersionService = appVersionService;
        }

        /// <summary>
        /// Page restore runs only when no notification was handled. RestoreTopPageAsync may remove
        /// the top record or append records, and RestorePagesBeforeTop must then receive that
        /// edited list. Storing an empty array afterwards replaces the saved page state.
        /// </summary>
        public async void InitializeAsync()
        {
            var isPushHandled = TryHandlePushNotification();
            if (!isPushHandled)
            {
                List<PageRestoreInfo> pagesRestoreInfo = PageStateStorage.GetStoredPagesInfo().ToList();
                await RestoreTopPageAsync(pagesRestoreInfo)
                         .ConfigureAwait(false);
                RestorePagesBeforeTop(pagesRestoreInfo);
                PageStateStorage.StorePages(Array.Empty<Common.ViewModels.BasePageViewModel>());

                await CheckPermissionsAsync().ConfigureAwait(false);
            }
        }

        /// <summary>
        /// Neither navigation call is awaited, so this returns true as soon as notification data
        /// exists, possibly before either call completes.
        /// </summary>
        private bool TryHandlePushNotification()
        {
            var notificationData = AppSettings.Instance.NotificationData;
            if (notificationData != null)
            {
                NavigationService.PushAsync<LoginViewModel>();
                PushNotificationHandler.HandleAsync();
            }

            return notificationData != null;
        }

        private async Task CheckPermissionsAsync()
        {
            // A missing or null setting becomes an empty list, which counts as notifications not
            // allowed and leads to the AllowNotifications page.
            var mobilePermissions = SettingsService.GetJsonSetting<IList<MobilePermission>>(SettingType.RequestedPermissions)
                                    ?? new List<MobilePermission>();
            var isNotificationAllowed = mobilePermissions.Contains(MobilePermission.Notifications);
            if (isNotificationAllowed)
            {
                NotificationServiceInitializer.Initialize();
            }
            else
            {
                await NavigationService.PushAsync<AllowNotificationsViewModel>()
                                       .ConfigureAwait(false);
            }
        }

        private async Task RestoreTopPageAsync(IList<PageRestoreInfo> pagesRestoreInfo)
        {
            var lastUsedAppVersion = SettingsService.GetSetting(SettingType.LastApplicationVersion);
            // A non-empty navigation stack at this point is taken to mean a splash screen is
            // already showing.
            var hasSplashScreen = NavigationService.NavigationStackCount > 0;

            var needPushReleaseNotes = NeedPushReleaseNotesPage(pagesRestoreInfo);
            // The && operators bind tighter than ||. The flag is therefore true when the app was
            // updated. It is also true when the stored preference version is empty, the last used
            // version setting is non-empty and a user is logged in. For example, with no update,
            // an empty preference version, a saved version and a logged-in user, it is true.
            ImpactPreferencesHelper.IsNeedToUpdateAppConfigs = AppVersionService.IsUpdatedApp
                                                               ||
                                                               string.IsNullOrEmpty(ImpactPreferencesHelper.LastApplicationVersion)
                                                               && !string.IsNullOrEmpty(lastUsedAppVersion)
                                                               && AppSettings.Instance.IsCurrentUserLoggedIn;
            if (!hasSplashScreen)
            {
                if (needPushReleaseNotes)
                {
                    await NavigationService.PushAsync<ReleaseNotesViewModel>()
                                           .ConfigureAwait(false);
                }
                else
                {
                    // Try to restore any page before login (open via deep link)
                    var topPageRestoreInfo = pagesRestoreInfo.LastOrDefault();
                    // The restored top record is removed so that the stack restore step receives
                    // only the pages beneath it.
                    if (topPageRestoreInfo != null)
                    {
                        PageRestoreService.RestoreTopPage(PageStateStorage);
                        pagesRestoreInfo.Remove(topPageRestoreInfo);
                    }
                    else
                    {
                        await NavigationService.PushAsync<LoginViewModel>()
                                               .ConfigureAwait(false);
                    }
                }
            }
            else if (needPushReleaseNotes)
            {
                // Inserting at Count appends the record, so release notes become the top entry for
                // RestorePagesBeforeTop to restore above the splash screen.
                pagesRestoreInfo.Insert(pagesRestoreInfo.Count, new PageRestoreInfo { ViewModelType = typeof(ReleaseNotesViewModel) });
            }

            // With a splash screen and nothing to restore on Android, a login record is added so
            // the stack restore step still has a page to show.
            if (Device.RuntimePlatform == Device.Android && hasSplashScreen && pagesRestoreInfo.Count == 0)
            {
                // Deep link in Android
                pagesRestoreInfo.Add(new PageRestoreInfo { ViewModelType = typeof(LoginViewModel) });
            }

            // While release notes are being pushed, the current version is not updated here, so
            // IsNewInstall and IsUpdatedApp are left as they were.
            if (!needPushReleaseNotes)
            {
                if (AppVersionService.IsNewInstall || AppVersionService.IsUpdatedApp)
                {
                    AppVersionService.UpdateCurrentVersion();
                }
            }
        }

        private void RestorePagesBeforeTop(IList<PageRestoreInfo> pagesRestoreInfo)
        {
            PageRestoreService.RestoreNavigationStack(PageStateStorage, pagesRestoreInfo);
        }

        /// <summary>
        /// An empty list gives false. For a list ending in LoginViewModel or
        /// SelectLocationViewModel, the result is also false, even after an update with release
        /// notes available.
        /// </summary>
        private bool NeedPushReleaseNotesPage(IList<PageRestoreInfo> pagesRestoreInfo)
        {
            var topPageRestoreInfo = pagesRestoreInfo.LastOrDefault();
            var isDataSaved = pagesRestoreInfo.Count > 0;
            return isDataSaved
                   && IsReleaseNotesAvailable
                   && topPageRestoreInfo?.ViewModelType.Name != nameof(LoginViewModel)
                   && topPageRestoreInfo?.ViewModelType.Name != "SelectLocationViewModel";
        }

        /// <summary>
        /// Release notes count as available only after a new install or an update, and only if the
        /// provider reports that notes exist.
        /// </summary>
        private bool IsReleaseNotesAvailable => (AppVersionService.IsNewInstall
                                                            || AppVersionService.IsUpdatedApp)
                                                           && ReleaseNotesProvider.ReleaseNotesExist;
    }
}
