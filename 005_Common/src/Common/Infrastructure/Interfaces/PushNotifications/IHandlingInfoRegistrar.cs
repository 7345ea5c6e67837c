/*
 * Maps a notification type string to a BaseHandlingInfo type, or registers one such type as the
 * default.
 */
using Common.Infrastructure.PushNotifications;

namespace Common.Infrastructure.Interfaces.PushNotifications
{
    public interface IHandlingInfoRegistrar
    {
        void RegisterHandlingInfoForType<T>(string notificationType) where T : BaseHandlingInfo;

        void RegisterDefaultHandlingInfo<T>() where T : BaseHandlingInfo;
    }
}
