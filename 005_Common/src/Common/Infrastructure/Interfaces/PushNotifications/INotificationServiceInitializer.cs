/*
 * Initializes notification handling; it takes no arguments.
 */
namespace Common.Infrastructure.Interfaces.PushNotifications
{
    public interface INotificationServiceInitializer
    {
        void Initialize();
    }
}
