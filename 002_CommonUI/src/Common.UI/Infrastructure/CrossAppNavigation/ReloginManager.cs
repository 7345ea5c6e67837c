/*
 * Handles an incoming cross-app launch. It decides whether the session must switch to the caller's
 * user, shows a splash page while IReloginErrorHandler decides, and may switch the session through
 * LocationManager. When the relogin is denied, it opens Impact and drops the splash page.
 * Otherwise it hands the stack rebuild to IParamsHandler. The return value tells whether the
 * launch was accepted.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Common.Api.Abstract;
using Common.Api.Models.Login;
using Common.Attributes;
using Common.Enums;
using Common.Infrastructure.DataServices.Interfaces;
using Common.Infrastructure.Extensions;
using Common.Infrastructure.Interfaces;
using Common.Infrastructure.Interfaces.NavigationStackBuilder;
using Common.UI.Infrastructure.CrossAppNavigation.Interfaces;
using Common.UI.ViewModels.SplashScreen;
using Common.UI.Interfaces.Managers;

namespace Common.UI.Infrastructure.CrossAppNavigation
{
    internal class ReloginManager : IReloginManager
    {
        public ReloginManager(ILoginService loginService, ILocationManager locationManager,
            ISettingsService settingsService, INavigationService navigationService,
            IApplicationsManager applicationsManager, IReloginErrorHandler reloginErrorHandler, 
            IParamsHandler paramsHandler)
        {
            LoginService = loginService;
            LocationManager = locationManager;
            SettingsService = settingsService;
            NavigationService = navigationService;
            ApplicationsManager = applicationsManager;
            ReloginErrorHandler = reloginErrorHandler;
            ParamsHandler = paramsHandler;
        }

        protected ILoginService LoginService { get; }

        protected ILocationManager LocationManager { get; }

        protected ISettingsService SettingsService { get; }

        protected INavigationService NavigationService { get; }

        protected IApplicationsManager ApplicationsManager { get; }

        protected IReloginErrorHandler ReloginErrorHandler { get; }

        protected IParamsHandler ParamsHandler { get; }

        /// <summary>
        /// Logged in means the static API session id is not blank.
        /// </summary>
        private static bool IsCurrentUserLoggedIn => !string.IsNullOrWhiteSpace(ApiService.SessionIdUTF);

        public async Task<bool> TryReloginAsync(string serverUrl, LoginResultApiModel userSession,
            IList<object> navigationParams)
        {
            // userSession must not be null. A null SessionState means no relogin is needed, and
            // any other state is compared with the current user by IsSameUser.
            var needRelogin = userSession.SessionState != null && !IsSameUser(serverUrl, userSession.SessionState);
            var reloginDenied = false;
            var splashDisplayed = false;
            var reloginDone = false;
            //relogin needed
            if (needRelogin)
            {
                // The splash page is pushed before the policy is consulted, and splashDisplayed
                // records that it has to be removed later.
                await NavigationService.PushAsync<SplashScreenViewModel>().ConfigureAwait(false);
                splashDisplayed = true;

                var (success, loginDone) = await TryRelogin(serverUrl, userSession).ConfigureAwait(false);
                reloginDone = loginDone;
                //relogin failed
                if (!success) 
                {
                    // On denial, Impact is opened, and after a platform-dependent delay the splash
                    // page is popped without animation. The params handler is skipped.
                    reloginDenied = true;
                    ApplicationsManager.Open(ApplicationType.Impact);
                    await Task.Delay(200.OnPlatform(1000)).ConfigureAwait(false);
                    await NavigationService.PopAsync(false).ConfigureAwait(false);
                }
            }

            if (!reloginDenied) 
            {
                //process navigation params
                await ParamsHandler.CreateNavigationStackAsync(needRelogin, reloginDone, navigationParams).ConfigureAwait(false);

                //remove splash screen
                if (splashDisplayed && !reloginDone)
                {
                    // The splash page is popped only when no relogin was done. After a relogin it
                    // is left for the params handler, which receives reloginDone.
                    await NavigationService.PopAsync(true).ConfigureAwait(false);
                }
            }

            return !reloginDenied;
        }

        /// <summary>
        /// The tuple (canReloginTo, canReloginAutomatically) maps as follows. (true,false) changes
        /// the session and returns (true,true). (false,false) returns (true,false), so the session
        /// is unchanged but the launch is accepted. Both pairs with canReloginAutomatically true
        /// return success false, which ReloginManager treats as denied.
        /// </summary>
        private async Task<(bool success, bool done)> TryRelogin(string serverUrl, LoginResultApiModel userSession)
        {
            var reloginResult = await ReloginErrorHandler.CanReloginAsync(serverUrl, userSession.SessionState).ConfigureAwait(false);
            if (reloginResult.canReloginTo && !reloginResult.canReloginAutomatically)
            {
                await LocationManager.ChangeUserSessionAsync(userSession, serverUrl).ConfigureAwait(false);
            }

            return (!reloginResult.canReloginAutomatically, reloginResult.canReloginTo);
        }

        /// <summary>
        /// A different server URL, no current user, no session id, or a different user or location
        /// makes the users differ and forces a relogin. session.SessionUser must not be null.
        /// </summary>
        private bool IsSameUser(string serverUrl, ApiSessionState session)
        {
            var lastServerUrl = SettingsService.GetSetting(SettingType.ServerUrl);
            var currentUser = LoginService.CurrentUser;
            return lastServerUrl == serverUrl &&
                   currentUser != null &&
                   IsCurrentUserLoggedIn &&
                   currentUser.UserId == session.SessionUser.UserId &&
                   currentUser.LocationId == session.LocationId;
        }
    }
}
