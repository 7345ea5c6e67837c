/*
 * Initialize takes the handling registrations; HandleAsync handles a notification asynchronously.
 */
using System.Threading.Tasks;

namespace Common.Infrastructure.Interfaces.PushNotifications
{
    public interface IPushNotificationHandler
    {
        void Initialize(IHandlingInfoRegistrations handlingInfoRegistrations);

        Task HandleAsync();
    }
}
