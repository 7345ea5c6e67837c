/*
 * Runs blocking HTTP requests with HttpWebRequest, probes server reachability, and carries the
 * session as cookies in both directions. DownloadString builds a request from the URL, which
 * GenerateUri may rewrite to an IPv6 literal. It then attaches session cookies, gzip-compresses
 * any POST or PUT body, and hands off to GetHttpResponse. GetHttpResponse reads the body and pulls
 * new session ids out of the Set-Cookie headers. CheckNetworkStatusAsync routes its begin/end
 * calls through PerformSafely, so any failure becomes a null response and therefore Offline. The
 * assembly attribute registers the class with the Xamarin.Forms DependencyService.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Security;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using Common.Api.Interfaces;
using Common.Enums;
using Common.Infrastructure.Extensions;
using Common.Services;

[assembly: Xamarin.Forms.Dependency(typeof(Common.Api.Concreate.WebWorkerService))]

namespace Common.Api.Concreate
{
    public class WebWorkerService : IWebWorkerService
    {
        private const string _requestContentType = "application/json";
        private const string _gzipContentEncoding = "gzip";
        private const string JSessionId = "JSESSIONID";
        private const string HazelCastSessionId = "hazelcast.sessionId";
        private const string SessionIdUTF = "session_idUTF";
        private const string SetCookie = "SET-COOKIE";

        /// <summary>
        /// Splitting a Set-Cookie value on both '=' and ';' puts the first cookie's value at index
        /// 1; see GetHttpResponse.
        /// </summary>
        private readonly char[] _cookieSeparators = { '=', ';' };

        public WebWorkerService()
        {
            // ServicePointManager is process-wide, so constructing this service replaces the
            // validation callback for every HttpWebRequest in the app; the lambda accepts a
            // certificate only when there are no policy errors.
            ServicePointManager.ServerCertificateValidationCallback =
                (sender, certificate, chain, sslPolicyErrors) => sslPolicyErrors == SslPolicyErrors.None;
        }

        /// <summary>
        /// Resolves to Online for 200 or 204 and to Redirect for any other status that still yields
        /// a response. It resolves to Offline when no response arrives or anything throws.
        /// HttpWebRequest raises WebException for error statuses, and PerformSafely turns that into
        /// null, so those statuses read as Offline, not Redirect.
        /// </summary>
        public async Task<NetworkStatus> CheckNetworkStatusAsync(string url, int timeout)
        {
            var result = NetworkStatus.Online;
            object state = null;

            var uri = GenerateUri(url);
            var request = WebRequest.CreateHttp(uri);
            request.Timeout = timeout;
            request.ReadWriteTimeout = timeout;
            request.Method = HttpMethod.Get.Method;

            // FromAsync adapts the begin/end pair into a Task; both halves go through
            // PerformSafely, so a failure logs, aborts the request and yields null instead of
            // faulting the task.
            var task = Task<WebResponse>.Factory.FromAsync(
                WrapBeginGetResponseMethod(request.BeginGetResponse, request),
                WrapEndGetResponseMethod(request.EndGetResponse, request),
                state);

            try
            {
                // The as cast leaves a null result as null, which the first branch reports as
                // Offline.
                using (var response = await task.StartNewWithTimeout(timeout).ConfigureAwait(false) as HttpWebResponse)
                {
                    if (response == null)
                    {
                        result = NetworkStatus.Offline;
                    }
                    else if (response.StatusCode == HttpStatusCode.OK || response.StatusCode == HttpStatusCode.NoContent)
                    {
                        result = NetworkStatus.Online;
                    }
                    else
                    {
                        result = NetworkStatus.Redirect;
                    }
                }
            }
            catch (Exception ex)
            {
                // Anything thrown while awaiting, including by StartNewWithTimeout, is tracked and
                // reported as Offline rather than rethrown.
                AnalyticsService.TrackError(ex, null);
                result = NetworkStatus.Offline;
            }

            return result;
        }

        /// <summary>
        /// Synchronous: it blocks the caller for both the send and the full response read. Error
        /// statuses surface as WebException from GetHttpResponse and are not caught here.
        /// </summary>
        public WebWorkerResponse DownloadString(string url, string data, string sessionId, string sessionIdUTF, int timeout, HttpMethod httpMethod, string userAgent)
        {
            if (httpMethod == null)
            {
                throw new ArgumentNullException(nameof(httpMethod));
            }

            var uri = GenerateUri(url);
            var request = WebRequest.CreateHttp(uri);
            request.Timeout = timeout;
            request.Method = httpMethod.Method;
            request.ReadWriteTimeout = timeout;
            request.UserAgent = userAgent;
            request.ContentType = _requestContentType;
            request.Accept = _requestContentType;
            request.AutomaticDecompression = DecompressionMethods.Deflate | DecompressionMethods.GZip;

            if (!string.IsNullOrEmpty(sessionId))
            {
                // The same session id is sent under both cookie names, each scoped to the request
                // host.
                request.CookieContainer = new CookieContainer();
                request.CookieContainer.Add(new Cookie(JSessionId, sessionId, string.Empty, request.Address.Host));
                request.CookieContainer.Add(new Cookie(HazelCastSessionId, sessionId, string.Empty, request.Address.Host));
            }

            if (!string.IsNullOrEmpty(sessionIdUTF))
            {
                // Reuses the container created above when sessionId was set, so all three cookies
                // travel together.
                request.CookieContainer = request.CookieContainer ?? new CookieContainer();
                request.CookieContainer.Add(new Cookie(SessionIdUTF, sessionIdUTF, string.Empty, request.Address.Host));
            }

            // Only POST and PUT carry a body; data passed with any other method is ignored.
            if (httpMethod == HttpMethod.Post || httpMethod == HttpMethod.Put)
            {
                if (string.IsNullOrEmpty(data))
                {
                    // An explicit zero length lets an empty POST or PUT go out without opening a
                    // request stream.
                    request.ContentLength = 0L;
                }
                else
                {
                    // The header tells the server the body is gzip-compressed; ContentLength stays
                    // unset because the compressed size is not known in advance.
                    request.Headers.Add(HttpRequestHeader.ContentEncoding, _gzipContentEncoding);
                    using (var requestStream = request.GetRequestStream())
                    using (var gzipStream = new GZipStream(requestStream, CompressionMode.Compress))
                    {
                        var bytes = Encoding.UTF8.GetBytes(data);
                        gzipStream.Write(bytes, 0, bytes.Length);
                        // Closing the GZipStream flushes the remaining compressed bytes and the
                        // gzip trailer into the request stream.
                        gzipStream.Close();
                    }
                }
            }

            return GetHttpResponse(request);
        }

        private static Uri GenerateUri(string url)
        {
            var uri = new Uri(url);
            var useIpv6Host = false;
            IPHostEntry hostEntry = null;

            try
            {
                hostEntry = Dns.GetHostEntry(uri.Host);
                if (hostEntry != null)
                {
                    useIpv6Host = uri.HostNameType == UriHostNameType.IPv4
                        && hostEntry.AddressList.Any(x => x.AddressFamily == AddressFamily.InterNetworkV6);
                }
            }
            catch (SocketException)
            {
            }

            if (useIpv6Host)
            {
                var ipv6Address = hostEntry.AddressList.First(x => x.AddressFamily == AddressFamily.InterNetworkV6);
                uri = new Uri(string.Format("{0}://[{1}]:{2}{3}", uri.Scheme, ipv6Address, uri.Port, uri.PathAndQuery));
            }

            return uri;
        }

        /// <summary>
        /// Both wrappers pass the request along, so a failure in either the begin or the end call
        /// aborts it.
        /// </summary>
        private Func<AsyncCallback, object, IAsyncResult> WrapBeginGetResponseMethod(Func<AsyncCallback, object, IAsyncResult> method, HttpWebRequest request = null)
        {
            return (callBack, state) => PerformSafely(() => method(callBack, state), request);
        }

        private Func<IAsyncResult, WebResponse> WrapEndGetResponseMethod(Func<IAsyncResult, WebResponse> method, HttpWebRequest request = null)
        {
            return arg => PerformSafely(() => method(arg), request);
        }

        /// <summary>
        /// Logs the exception, aborts the request if one was given, and returns default(TResult),
        /// which is null for IAsyncResult and WebResponse, so callers must treat null as failure.
        /// </summary>
        private TResult PerformSafely<TResult>(Func<TResult> function, HttpWebRequest request = null)
        {
            try
            {
                return function();
            }
            catch (Exception ex)
            {
                AnalyticsService.TrackError(ex, null);
                request?.Abort();
                return default(TResult);
            }
        }

        /// <summary>
        /// Reads the whole body as UTF-8 and collects session ids from Set-Cookie headers; an id
        /// stays null when no matching cookie arrives. GetResponse throws WebException for error
        /// statuses, and that exception reaches the caller.
        /// </summary>
        private WebWorkerResponse GetHttpResponse(HttpWebRequest request)
        {
            HttpWebResponse response = null;
            try
            {
                response = request.GetResponse() as HttpWebResponse;
                // GetValues returns null when the response has no Set-Cookie header, which the
                // check below handles.
                var cookies = response.Headers.GetValues(SetCookie);
                string sessionId = null;
                string sessionIdUTF = null;

                if (cookies != null)
                {
                    foreach (var cookie in cookies)
                    {
                        if (string.IsNullOrEmpty(cookie))
                        {
                            continue;
                        }

                        // Contains matches the name anywhere in the header value, and
                        // Split(...)[1] takes the text between the first '=' and the next
                        // separator: "JSESSIONID=abc; Path=/" gives "abc". Both session cookie
                        // names feed sessionId, so whichever matches last in header order wins.
                        if (cookie.Contains(JSessionId))
                        {
                            sessionId = cookie.Split(_cookieSeparators)[1];
                        }

                        if (cookie.Contains(HazelCastSessionId))
                        {
                            sessionId = cookie.Split(_cookieSeparators)[1];
                        }

                        if (cookie.Contains(SessionIdUTF))
                        {
                            sessionIdUTF = cookie.Split(_cookieSeparators)[1];
                        }
                    }
                }

                using (var reader = new StreamReader(response.GetResponseStream(), Encoding.UTF8))
                {
                    return new WebWorkerResponse(reader.ReadToEnd())
                    {
                        SessionId = sessionId,
                        SessionIdUTF = sessionIdUTF
                    };
                }
            }
            finally
            {
                // Closing in finally releases the connection even when reading the body throws.
                response?.Close();
            }
        }
    }
}
