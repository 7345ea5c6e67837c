/*
 * Passes its handling registrations to the registrar it is given.
 */
namespace Common.Infrastructure.Interfaces.PushNotifications
{
    public interface IHandlingInfoRegistrations
    {
        void Register(IHandlingInfoRegistrar registrar);
    }
}
