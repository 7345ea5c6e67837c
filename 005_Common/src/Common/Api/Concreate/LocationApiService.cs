/*
 * Fetches all locations with a GET to login/locations through the inherited GetApiResultAsync,
 * passing ErrorHandlingFlags.AllErrors. Its callback throws LoginServiceException with the
 * result's Message, and the list arrives inside the ResultApiModel content map.
 */
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using Common.Api.Abstract;
using Common.Api.Exceptions;
using Common.Api.Models;

namespace Common.Api.Concreate
{
    public class LocationApiService : ApiService
    {
        public Task<ResultApiModel<List<LocationApiModel>>> GetAllLocations()
        {
            return GetApiResultAsync<ResultApiModel<List<LocationApiModel>>>(
                new ApiParams
                {
                    Url = BaseUrl + "login/locations",
                    HttpMethod = HttpMethod.Get
                },
                obj => throw new LoginServiceException(obj.Message),
                ErrorHandlingFlags.AllErrors);
        }
    }
}
