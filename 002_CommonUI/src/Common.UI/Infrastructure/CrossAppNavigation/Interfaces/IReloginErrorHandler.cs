/*
 * For a server address and session state, decides whether relogin is possible and whether it can
 * happen automatically.
 */
using System.Threading.Tasks;
using Common.Api.Models.Login;

namespace Common.UI.Infrastructure.CrossAppNavigation.Interfaces
{
    public interface IReloginErrorHandler
    {
        Task<(bool canReloginTo, bool canReloginAutomatically)> CanReloginAsync(string serverUrl, ApiSessionState session);
    }
}
