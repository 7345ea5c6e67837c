namespace Common.Infrastructure.Services.Interfaces
{
    /// <summary>
    ///  Push notifications of the platform; the platform hands it to DependencyService.
    /// </summary>
    public interface INotificationService
    {
        string FCMToken { get; }

        void Initialize();

        NotificationSettings GetSettings();

        void OpenSystemSettings();

        void OpenUrl(string url);

        void CancelAllNotifications();
    }
}
