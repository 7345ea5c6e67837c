/*
 * Selects or sets the current location by id, optionally checking host access. It also switches
 * the user session and server, and updates configuration after an app update.
 */
using System.Threading.Tasks;
using Common.Api.Models.Login;

namespace Common.UI.Interfaces.Managers
{
    public interface ILocationManager
    {
        Task<bool> SelectLocation(long id, bool checkHostAccess = true);

        Task ChangeUserSessionAsync(LoginResultApiModel sessionData, string serverUrl);

        Task<bool> SetLocationAsync(long locationId, bool checkHostAccess);

        Task<bool> UpdateConfigurationAfterAppUpdating();
    }
}
