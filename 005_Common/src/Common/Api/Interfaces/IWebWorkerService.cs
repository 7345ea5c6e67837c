/*
 * Transport used by ApiService: a reachability check with a timeout, and a synchronous request
 * that carries the session ids, HTTP method and user agent.
 */
using System.Threading.Tasks;
using Common.Enums;

namespace Common.Api.Interfaces
{
    public interface IWebWorkerService
    {
        Task<NetworkStatus> CheckNetworkStatusAsync(string url, int timeout);

        WebWorkerResponse DownloadString(string url, string data, string sessionId, string sessionIdUTF, int timeout, System.Net.Http.HttpMethod method, string userAgent);
    }
}
