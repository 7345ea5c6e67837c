/*
 * A permission-clarification screen that explains why notifications are needed and then starts
 * them. When populated, it appends Notifications to the persisted list of requested permissions.
 * Its button leaves the page and then initializes the notification service.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Common.Analytics;
using Common.Enums;
using Common.Infrastructure;
using Common.Infrastructure.DataServices.Interfaces;
using Common.Infrastructure.Interfaces;
using Common.Infrastructure.Interfaces.PushNotifications;
using Xamarin.Forms;

namespace RealTime.ViewModels.Clarification
{
    [AnalyticsPage("AllowNotifications")]
    public class AllowNotificationsViewModel : BaseClarificationViewModel
    {
        protected ISettingsService SettingsService { get; }
        protected INotificationServiceInitializer NotificationServiceInitializer { get; }

        public AllowNotificationsViewModel(INavigationService navigationService, IDialogService dialogService, ISettingsService settingsService, INotificationServiceInitializer notificationServiceInitializer)
            : base(navigationService, dialogService)
        {
            SettingsService = settingsService;
            NotificationServiceInitializer = notificationServiceInitializer;

            ImageSource = "allow_notifications";
            Message = MobileResources.AllowNotificationsMessage;
            ButtonText = "Continue";
            // This replaces the default back command that the base constructor assigned, so the
            // button also triggers notification setup.
            ButtonCommand = new ThreadSafeCommand(OnContinueCommand);
        }

        protected override Task PopulateDataAsync()
        {
            // If no stored setting exists, this starts from an empty list. Notifications is
            // appended on every population without checking whether it is already present, and the
            // list is written back.
            var settings = SettingsService.GetJsonSetting<IList<MobilePermission>>(SettingType.RequestedPermissions) ?? new List<MobilePermission>();
            settings.Add(MobilePermission.Notifications);
            SettingsService.SetJsonSetting(SettingType.RequestedPermissions, settings);
            return base.PopulateDataAsync();
        }

        private void OnContinueCommand()
        {
            // The page is left before Initialize runs, so this view is no longer current while
            // notification setup proceeds.
            Back();
            NotificationServiceInitializer.Initialize();
        }
    }
}
