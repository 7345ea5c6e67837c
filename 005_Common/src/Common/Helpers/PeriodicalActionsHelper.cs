using System;
using System.Threading.Tasks;
using Common.Enums;
using Common.Infrastructure.AppState;
using Common.Infrastructure.DataServices.Interfaces;
using Common.Infrastructure.Interfaces;
using Xamarin.Forms;

namespace Common.Helpers
{
    /// <summary>
    ///  Runs an action at most once a day or once a week; the setting named by the key keeps the date of the last run.
    /// </summary>
    public static class PeriodicalActionsHelper
    {
        private static ISettingsService SettingsService => ((BaseApp)Application.Current).Container.Resolve<ISettingsService>();

        /// <summary>
        ///  After a login, reminds the user at most once a week that the device's OS is no longer supported.
        /// </summary>
        public static async Task CheckOsCompatibilityAsync(IDialogService dialogService)
        {
            if (!BaseAppSettings.ShouldCheckOsVersion || DependencyService.Get<IDeviceInfo>()?.IsActualOsVersion != false)
            {
                return;
            }

            BaseAppSettings.ShouldCheckOsVersion = false;
            await ExecuteAction(SettingType.LastWeeklyActionDateOsUnsupported, TimeSpan.FromDays(7),
                () => dialogService.DisplayAlert(CommonResources.OsUnsupportedTitle, CommonResources.OsUnsupportedMessage, CommonResources.OkButton)).ConfigureAwait(false);
        }

        public static Task ExecuteDailyAction(SettingType key, Func<Task> action)
        {
            return ExecuteAction(key, TimeSpan.FromDays(1), action);
        }

        private static async Task ExecuteAction(SettingType key, TimeSpan period, Func<Task> action)
        {
            var lastDate = SettingsService.GetJsonSetting<DateTime?>(key);
            if (lastDate == null || DateTime.Today - lastDate.Value >= period)
            {
                SettingsService.SetJsonSetting<DateTime?>(key, DateTime.Today);
                await action().ConfigureAwait(false);
            }
        }
    }
}
