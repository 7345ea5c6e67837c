/*
 * Specializes the shared login view model: it installs its own login form model, turns off
 * repopulating on resume, and overrides the login step. After a successful credential login it
 * turns on detailed statistics with freezing date in the app settings. When the user who logged in
 * differs from the last logged-in user, it also resets the stored task settings to an empty
 * excluded-task-type list.
 */
using System;
using System.Threading.Tasks;
using Common.Infrastructure.DataServices.Interfaces;
using Common.Infrastructure.Interfaces;
using Common.Models;
using Common.UI.Interfaces.Managers;
using Common.UI.ViewModels.Login;
using RealTime.Models.TaskSettings;
using Common.Enums;

namespace RealTime.ViewModels.Login
{
    public class LoginViewModel : Common.UI.ViewModels.Login.LoginViewModel
    {
        public LoginViewModel(INavigationService navigationService, IDialogService dialogService, ILocationManager locationManager, ILocationsService locationsService,
            ISettingsService settingsService, ILoginConfigurationManager loginConfigurationManager)
            : base(navigationService, dialogService, locationManager, locationsService, settingsService, loginConfigurationManager)
        {
            LoginFormViewModel = new LoginFormViewModel(settingsService, loginConfigurationManager);
            PopulateOptions.PopulateOnResume = false;
        }

        protected override async Task<bool> LoginAsync()
        {
            var success = false;

            // Credentials that fail validation skip the service call, and the method returns
            // false.
            if (IsCredentialsValid() == true)
            {
                var currentUser = SettingsService.GetLastLoggedInUserName();

                // The login runs as a thread-pool task. Because of ConfigureAwait(false), the rest
                // of the method may continue off the UI thread.
                success = await Task
                    .Run(() => LoginService.LoginAsync(LoginFormViewModel.Username, LoginFormViewModel.Password, LoginFormViewModel.RememberMe))
                    .ConfigureAwait(false);

                if (success == true)
                {
                    AppSettings.Instance.IsDetailedStatisticWithFreezingDate = true;

                    // currentUser was read before the login call, so it still names the previous
                    // user. For example, if the last user was A and B now logs in, B gets an empty
                    // ExcludedTaskTypes list, while A logging in again keeps A's stored settings.
                    if (LoginFormViewModel.Username != currentUser)
                    {
                        SettingsService.SetJsonSetting(SettingType.TaskSettings, new TaskSettingsModel { ExcludedTaskTypes = new System.Collections.Generic.List<long>() });
                    }
                }
            }

            return success;
        }
    }
}
