/*
 * Tries to log in again to a server with the given session and navigation parameters, and returns
 * a bool for success.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Common.Api.Models.Login;

namespace Common.UI.Infrastructure.CrossAppNavigation.Interfaces
{
    public interface IReloginManager
    {
        Task<bool> TryReloginAsync(string serverUrl, LoginResultApiModel userSession, IList<object> navigationParams);
    }
}
