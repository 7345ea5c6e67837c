/*
 * Contract for login-related server calls: login with credentials or SSO, choosing a location,
 * creating a session for another application type, reading the SSO configuration, and logging out.
 */
using System.Threading.Tasks;
using Common.Api.Models;
using Common.Api.Models.Login;
using Common.Enums;

namespace Common.Api.Interfaces
{
    public interface ILoginApiService
    {
        Task<LoginResultApiModel> LoginAsync(string login, string password);

        Task<LoginResultApiModel> SetLocationAsync(long locationId, bool checkNetAccess);

        Task<LoginResultApiModel> CreateOtherAppSession(ApplicationType application, long locationId);

        Task<bool> LogOutAsync();

        Task<SsoResponseApiModel> GetSsoConfigurationAsync();

        Task<SsoLoginResultApiModel> LoginViaSsoAsync(string samlResponse);
    }
}
