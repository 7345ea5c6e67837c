/*
 * Fetches hierarchy and node lists from the labor operation metrics endpoints through the
 * inherited GetApiResultAsync helper. Each call passes the URL and a callback that throws a
 * RealTimeApiException carrying the matching error code.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Common.Api;
using Common.Api.Abstract;
using Common.Api.Models;
using RealTime.Api.Exception;
using RealTime.Api.Models;

namespace RealTime.Api.Concrete
{ 
    public class HierarchyApiService : ApiService
    {
        public Task<ResultApiModel<IEnumerable<HierarchyApiModel>>> GetAvailableHierarchies()
        {
            // No ErrorHandlingFlags argument is passed, so the helper's own default applies to
            // this call.
            return GetApiResultAsync<ResultApiModel<IEnumerable<HierarchyApiModel>>>(
                new ApiParams
                {
                    Url = $"{BaseUrl}labor/operation/metrics/hierarchies"
                },
                obj => throw new RealTimeApiException(RealTimeApiException.GetHierarchiesError));
        }

        /// <summary>
        /// The id goes into the path as written: for example, 42 requests
        /// ".../metrics/hierarchy/42".
        /// </summary>
        public Task<ResultApiModel<IEnumerable<NodeApiModel>>> GetAvailableNodes(long hierarchyId)
        {
            return GetApiResultAsync<ResultApiModel<IEnumerable<NodeApiModel>>>(
                    new ApiParams
                    {
                        Url = $"{BaseUrl}labor/operation/metrics/hierarchy/{hierarchyId}"
                    },
                    obj => throw new RealTimeApiException(RealTimeApiException.GetLocationNodesError));
        }
    }
}
