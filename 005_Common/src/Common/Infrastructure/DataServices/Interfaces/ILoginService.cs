using System.Collections.Generic;
using System.Threading.Tasks;
using Common.DB.Models;
using Common.Models;

namespace Common.Infrastructure.DataServices.Interfaces
{
    public interface ILoginService
    {
        UserDBModel CurrentUser { get; }

        Task<bool> LoginAsync(string userName, string password, bool rememberMe = false);

        /// <summary>
        ///  For SSO Login.
        /// </summary>
        /// <param name="userName"> User name.</param>
        /// <param name="rememberMe">Indicates whether we have to remember user.</param>
        /// <param name="locationId">Default location.</param>
        /// <param name="locations">If specified these locations will be associated with a current user.</param>
        void SaveLoggedInUserData(string userName, bool rememberMe, long locationId, IEnumerable<LocationDBModel> locations);

        Task<bool> LogoutAsync();

        Task<bool> UpdateTokenAsync(string oldToken);

        /// <summary>
        /// Login user using SAML response.
        /// </summary>
        /// <param name="samlResponse">SAML response.</param>
        /// <returns><see cref="SsoLoginResultModel"/></returns>
        Task<SsoLoginResultModel> LoginViaSsoAsync(string samlResponse);
    }
}
