/*
 * Sends the login-related requests through the inherited GetApiResultAsync and
 * GetSimpleResultAsync. Each request appends its path directly to BaseUrl, so BaseUrl must end
 * with a separator. Each also gives an HTTP method, a body where needed, and an ErrorHandlingFlags
 * value. Most calls pass a callback that throws LoginServiceException or SsoLoginServiceException
 * built from the result's Message; GetSsoConfigurationAsync passes null instead. Logout resets the
 * inherited SessionId and SessionIdUTF.
 */
using System.Net.Http;
using System.Threading.Tasks;
using Common.Api.Abstract;
using Common.Api.Exceptions;
using Common.Api.Interfaces;
using Common.Api.Models.Login;
using Common.Enums;

namespace Common.Api.Concreate
{
    public class LoginApiService : ApiService, ILoginApiService
    {
        public Task<LoginResultApiModel> LoginAsync(string login, string password)
        {
            return GetApiResultAsync<LoginResultApiModel>(
                new ApiParams
                {
                    Url = BaseUrl + "login/login1",
                    Body = new LoginApiModel { Username = login, Password = password },
                    HttpMethod = HttpMethod.Post
                },
                obj => throw new LoginServiceException(obj.Message),
                ErrorHandlingFlags.AllErrors);
        }

        /// <summary>
        /// Posts the bare location id as the body and forwards checkHostAccess through ApiParams;
        /// unlike LoginAsync it passes ErrorHandlingFlags.None.
        /// </summary>
        public Task<LoginResultApiModel> SetLocationAsync(long locationId, bool checkHostAccess)
        {
            return GetApiResultAsync<LoginResultApiModel>(
                new ApiParams
                {
                    Url = BaseUrl + "login/login2",
                    Body = locationId,
                    HttpMethod = HttpMethod.Post,
                    CheckHostAccess = checkHostAccess
                },
                obj => throw new LoginServiceException(obj.Message),
                ErrorHandlingFlags.None);
        }

        /// <summary>
        /// Both arguments go in the query string, with the enum written as its member name: for an
        /// ApplicationType member A and locationId 42 the URL ends in
        /// v2/login/navigate?app=A&amp;locationId=42. No body is sent.
        /// </summary>
        public Task<LoginResultApiModel> CreateOtherAppSession(ApplicationType application, long locationId)
        {
            return GetApiResultAsync<LoginResultApiModel>(
                new ApiParams
                {
                    Url = string.Format("{0}v2/login/navigate?app={1}&locationId={2}", BaseUrl, application.ToString(), locationId),
                    HttpMethod = HttpMethod.Post
                },
                obj => throw new LoginServiceException(obj.Message),
                ErrorHandlingFlags.MissingNetworkErrors);
        }

        public virtual Task<bool> LogOutAsync()
        {
            // The last argument is a callback that sets SessionIdUTF and SessionId to empty in one
            // chained assignment, so both ids are cleared together.
            return GetSimpleResultAsync<bool>(
                new ApiParams
                {
                    Url = BaseUrl + "login/logout",
                    HttpMethod = HttpMethod.Post,
                    TimeOut = 10000
                },
                ErrorHandlingFlags.None,
                () => SessionIdUTF = SessionId = string.Empty);
        }

        public Task<SsoResponseApiModel> GetSsoConfigurationAsync()
        {
            // SsoRequestApiModel carries only the inherited app key fields and timestamp, and null
            // is passed where the other calls give an error callback.
            return GetApiResultAsync<SsoResponseApiModel>(
                new ApiParams
                {
                    Url = BaseUrl + "login/saml-sso-configuration",
                    Body = new SsoRequestApiModel(),
                    HttpMethod = HttpMethod.Post
                },
                null,
                ErrorHandlingFlags.MissingNetworkErrors);
        }

        public Task<SsoLoginResultApiModel> LoginViaSsoAsync(string samlResponse)
        {
            // The body wraps the SAML response with the app key fields; this callback throws
            // SsoLoginServiceException rather than LoginServiceException.
            return GetApiResultAsync<SsoLoginResultApiModel>(
                new ApiParams
                {
                    Url = BaseUrl + "login/login1samlsso",
                    Body = new SsoLoginApiModel(samlResponse),
                    HttpMethod = HttpMethod.Post
                },
                obj => throw new SsoLoginServiceException(obj.Message),
                ErrorHandlingFlags.AllErrors);
        }
    }
}
