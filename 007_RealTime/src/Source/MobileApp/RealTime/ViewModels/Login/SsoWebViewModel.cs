/*
 * Handles the result of a single sign-on web login. When the result reports a logged-in user whose
 * name differs from the last logged-in user name in settings, it clears the excluded task types
 * through the task manager. It does no awaiting and returns an already completed task, so all of
 * its work happens synchronously.
 */
using System.Threading.Tasks;
using Common.Attributes;
using Common.Enums;
using Common.Infrastructure.DataServices.Interfaces;
using Common.Infrastructure.Interfaces;
using Common.Models;
using Common.UI.Interfaces.Managers;
using Common.UI.ViewModels.SingleSignOn;
using Newtonsoft.Json;
using RealTime.Managers;
using RealTime.Models.TaskSettings;

namespace RealTime.ViewModels.Login
{
    [SsoWebLogin]
    public class SsoWebViewModel : Common.UI.ViewModels.SingleSignOn.SsoWebViewModel
    {
        protected TaskManager TaskManager { get; }
        protected ISettingsService SettingsService { get; }

        public SsoWebViewModel(INavigationService navigationService, IDialogService dialogService, ILoginConfigurationManager loginConfigurationManager,
            ILocationsService locationsService, ILocationManager locationManager, TaskManager taskManager, ISettingsService settingsService)
            : base(navigationService, dialogService, loginConfigurationManager, locationsService, locationManager)
        {
            TaskManager = taskManager;
            SettingsService = settingsService;
        }

        protected override Task HandleLoginResultAsync(SsoLoginResultModel ssoLoginResultModel)
        {
            // A null result, or one whose UserLoggedIn is not true, falls through without changing
            // anything.
            if (ssoLoginResultModel?.UserLoggedIn == true)
            {
                var changedUser = SettingsService.GetLastLoggedInUserName();

                // String != is ordinal and case-sensitive, so names that differ only in case count
                // as a different user.
                if (ssoLoginResultModel.UserName != changedUser)
                {
                    TaskManager.SetTaskSettings(new TaskSettingsModel { ExcludedTaskTypes = new System.Collections.Generic.List<long>() });
                }
            }

            return Task.CompletedTask;
        }
    }
}
