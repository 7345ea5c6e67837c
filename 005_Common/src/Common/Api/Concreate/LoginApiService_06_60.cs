/*
 * Handles push-device registration and token logout against v2 endpoints through the inherited
 * ApiService helpers. Registration posts a MetadataApiModel that is built when the call is made.
 * Logout posts the token unquoted and clears the inherited session ids through the callback passed
 * to GetSimpleResultAsync.
 */
using System.Net.Http;
using System.Threading.Tasks;
using Common.Api.Abstract;
using Common.Api.Exceptions;
using Common.Api.Interfaces;
using Common.Api.Models;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace Common.Api.Concreate
{
    public class LoginApiService_06_60 : ApiService, ILoginApiService_06_60
    {
        public Task<BaseResultApiModel> RegisterDeviceForPushAsync()
        {
            return GetApiResultAsync<BaseResultApiModel>(
                new ApiParams
                {
                    Url = BaseUrl + "v2/login/register/device",
                    Body = new MetadataApiModel(),
                    HttpMethod = HttpMethod.Post
                },
                obj => throw new LoginServiceException(obj.Message),
                ErrorHandlingFlags.AllErrors);
        }

        public virtual Task<bool> LogOutAsync(string token)
        {
            return GetSimpleResultAsync<bool>(
                new ApiParams
                {
                    Url = BaseUrl + "v2/login/logout",
                    HttpMethod = HttpMethod.Post,
                    TimeOut = 10000,
                    Body = token,
                    SerializeSettings = new JsonSerializerSettings
                    {
                        ContractResolver = new CamelCasePropertyNamesContractResolver(),
                        DateFormatString = "MM'/'dd'/'yyyy",
                        Converters = { new StringWithoutQuotesConverter() }
                    }
                },
                ErrorHandlingFlags.None,
                () => SessionIdUTF = SessionId = string.Empty);
        }
    }
}
