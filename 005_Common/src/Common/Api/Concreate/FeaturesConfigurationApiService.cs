/*
 * Fetches the available login features with a GET to v2/login/available/features through the
 * inherited GetApiResultAsync. It passes ErrorHandlingFlags.None and a callback that throws
 * ServiceApiException carrying the result's Message.
 */
using System.Net.Http;
using System.Threading.Tasks;
using Common.Api.Abstract;
using Common.Api.Exceptions;
using Common.Api.Models;

namespace Common.Api.Concreate
{
    public class FeaturesConfigurationApiService : ApiService
    {
        public Task<SimpleResultApiModel<FeaturesApiModel>> GetFeaturesAsync()
        {
            return GetApiResultAsync<SimpleResultApiModel<FeaturesApiModel>>(
                new ApiParams
                {
                    Url = BaseUrl + "v2/login/available/features",
                    HttpMethod = HttpMethod.Get
                },
                result => throw new ServiceApiException(result.Message),
                ErrorHandlingFlags.None);
        }
    }
}
