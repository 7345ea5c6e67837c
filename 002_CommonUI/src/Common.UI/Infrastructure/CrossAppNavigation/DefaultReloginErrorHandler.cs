/*
 * Default relogin policy: switching to the incoming session is always allowed but never automatic.
 * ReloginManager therefore changes the session itself and treats the relogin as successful and
 * done.
 */
using System.Threading.Tasks;
using Common.Api.Models.Login;
using Common.UI.Infrastructure.CrossAppNavigation.Interfaces;

namespace Common.UI.Infrastructure.CrossAppNavigation
{
    internal class DefaultReloginErrorHandler : IReloginErrorHandler
    {
        public Task<(bool canReloginTo, bool canReloginAutomatically)> CanReloginAsync(string serverUrl, ApiSessionState session)
        {
            return Task.FromResult<(bool canReloginTo, bool canReloginAutomatically)>((true, false));
        }
    }
}
