/*
 * Passes its stack registrations to the registrar it is given.
 */
namespace Common.Infrastructure.Interfaces.NavigationStackBuilder
{
    public interface INavigationStackRegistrations
    {
        void Register(INavigationStackRegistrar registrar);
    }
}
