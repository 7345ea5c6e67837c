/*
 * Sends HTTP requests and checks whether a URL can be reached. Both public methods first pass the
 * URL through GenerateUri, which may replace an IPv6 literal host with the host name that DNS
 * returns. CheckNetworkStatusAsync runs an asynchronous GET whose begin and end calls are wrapped
 * by PerformSafely, so a failure is logged, the request is aborted and a null response is
 * produced. DownloadString builds a blocking JSON request that carries session cookies and a
 * gzip-compressed body. GetHttpResponse then reads the body and pulls session ids out of the
 * Set-Cookie headers.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Threading.Tasks;
using Common.Api.Interfaces;
using Common.Enums;
using Common.Infrastructure.Extensions;
using Common.Services;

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
        /// These separators split a cookie such as NAME=value; attrs so that element 1 is the
        /// value.
        /// </summary>
        private readonly char[] _cookieSeparators = new[] { '=', ';' };

        public WebWorkerService()
        {
            // Every construction assigns the process-wide ServicePointManager callback, so it
            // applies to all requests in the process; a certificate is accepted only when
            // validation reported no policy errors.
            ServicePointManager.ServerCertificateValidationCallback = (RemoteCertificateValidationCallback)((sender, certificate, chain, sslPolicyErrors) => { return sslPolicyErrors == SslPolicyErrors.None; });
        }

        /// <summary>
        /// A 200 or 204 answer gives Available, any other HTTP status gives Unavailable, and a
        /// missing response or any exception gives Unknown. The timeout, in milliseconds, applies
        /// to the connection, to reads and to the awaited task.
        /// </summary>
        public async Task<NetworkStatus> CheckNetworkStatusAsync(string url, int timeout)
        {
            var resultReturn = NetworkStatus.Unknown;

            try
            {
                var uri = GenerateUri(url);
                var request = WebRequest.CreateHttp(uri);
                request.Timeout = timeout;
                request.ReadWriteTimeout = timeout;
                request.Method = HttpMethod.Get.Method;

                // The wrapped end method returns error responses instead of throwing, so a 404
                // arrives here as a response and becomes Unavailable; a throw inside either
                // wrapper yields null through PerformSafely.
                var task = Task<WebResponse>.Factory.FromAsync(
                    WrapBeginGetResponseMethod(request.BeginGetResponse, request),
                    WrapEndGetResponseMethod(request.EndGetResponse, request),
                    null);

                // A null from the task or from the cast is handled by the first branch below, and
                // the using statement disposes only a non-null response.
                using (var webResponse = await task.StartNewWithTimeout(timeout).ConfigureAwait(false) as HttpWebResponse)
                {
                    if (webResponse == null)
                    {
                        resultReturn = NetworkStatus.Unknown;
                    }
                    else if (webResponse.StatusCode == HttpStatusCode.OK || webResponse.StatusCode == HttpStatusCode.NoContent)
                    {
                        resultReturn = NetworkStatus.Available;
                    }
                    else
                    {
                        resultReturn = NetworkStatus.Unavailable;
                    }
                }
            }
            catch (Exception ex)
            {
                AnalyticsService.TrackError(ex);
                resultReturn = NetworkStatus.Unknown;
            }

            return resultReturn;
        }

        /// <summary>
        /// Returns the body together with any session ids the server set. Non-success statuses and
        /// network failures reach the caller as exceptions from GetHttpResponse, not as a status
        /// value.
        /// </summary>
        public WebWorkerResponse DownloadString(string url, string data, string sessionId, string sessionIdUTF, int timeout, HttpMethod httpMethod, string userAgent)
        {
            if (httpMethod == null)
                throw new ArgumentNullException(nameof(httpMethod));
            var uri = GenerateUri(url);
            var request = HttpWebRequest.CreateHttp(uri);
            request.Timeout = timeout;
            request.Method = httpMethod.Method;
            request.ReadWriteTimeout = timeout;
            request.UserAgent = userAgent;
            request.ContentType = _requestContentType;
            request.Accept = _requestContentType;
            // Responses are decompressed automatically, while the request body is compressed by
            // hand below.
            request.AutomaticDecompression = DecompressionMethods.Deflate | DecompressionMethods.GZip;

            if (!string.IsNullOrEmpty(sessionId))
            {
                request.CookieContainer = new CookieContainer();
                // The same session id is sent under both cookie names, scoped to the request host.
                request.CookieContainer.Add(new Cookie(JSessionId, sessionId, string.Empty, request.Address.Host));
                request.CookieContainer.Add(new Cookie(HazelCastSessionId, sessionId, string.Empty, request.Address.Host));
            }

            if (!string.IsNullOrEmpty(sessionIdUTF))
            {
                // The container made for sessionId is reused, so all three cookies go out together
                // when both ids are given.
                request.CookieContainer = request.CookieContainer ?? new CookieContainer();
                request.CookieContainer.Add(new Cookie(SessionIdUTF, sessionIdUTF, string.Empty, request.Address.Host));
            }

            // Only POST and PUT send a body; data is ignored for every other method.
            if (httpMethod == HttpMethod.Post || httpMethod == HttpMethod.Put)
            {
                if (string.IsNullOrEmpty(data))
                {
                    // An explicit zero length lets a POST or PUT with no body be sent without
                    // opening the request stream.
                    request.ContentLength = 0;
                }
                else
                {
                    // This header tells the server that the body below is gzip-compressed UTF-8.
                    request.Headers.Add(HttpRequestHeader.ContentEncoding, _gzipContentEncoding);

                    using (var stream = request.GetRequestStream())
                    using (var gzipStream = new GZipStream(stream, CompressionMode.Compress))
                    {
                        var bytes = Encoding.UTF8.GetBytes(data);

                        gzipStream.Write(bytes, 0, bytes.Length);
                        // Closing the gzip stream writes its final block and footer into the
                        // request stream before that stream is disposed.
                        gzipStream.Close();
                    }
                }
            }

            return GetHttpResponse(request);
        }

        /// <summary>
        /// The parsed URL is returned unchanged unless its host is an IPv6 literal and DNS lists at
        /// least one IPv6 address for it; in that case the host becomes the host name that DNS
        /// returned. A SocketException from DNS is ignored and leaves the URL as given, while an
        /// invalid URL throws from the Uri constructor.
        /// </summary>
        private static Uri GenerateUri(string url)
        {
            var uri = new Uri(url);
            var ipv6 = false;
            IPHostEntry hostEntry = null;

            try
            {
                hostEntry = Dns.GetHostEntry(uri.Host);

                if (hostEntry != null)
                {
                    ipv6 = uri.HostNameType == UriHostNameType.IPv6 &&
                           hostEntry.AddressList.Any(x => x.AddressFamily == System.Net.Sockets.AddressFamily.InterNetworkV6);
                }
            }
            catch (System.Net.Sockets.SocketException)
            {
            }

            if (ipv6)
            {
                var builder = new UriBuilder(uri) { Host = hostEntry.HostName };
                uri = builder.Uri;
            }

            return uri;
        }

        /// <summary>
        /// Adapts BeginGetResponse for Task.Factory.FromAsync: a throw while starting is logged and
        /// the request is aborted, and a null IAsyncResult is returned instead.
        /// </summary>
        private Func<AsyncCallback, object, IAsyncResult> WrapBeginGetResponseMethod(Func<AsyncCallback, object, IAsyncResult> method, HttpWebRequest request = null)
        {
            return (callBack, state) =>
            {
                return PerformSafely(() =>
                {
                    return method(callBack, state);
                }, request);
            };
        }

        private Func<IAsyncResult, WebResponse> WrapEndGetResponseMethod(Func<IAsyncResult, WebResponse> method, HttpWebRequest request = null)
        {
            return (arg) =>
            {
                return PerformSafely(() =>
                {
                    try
                    {
                        return method(arg);
                    }
                    catch (WebException ex) when (ex.Response != null)
                    {
                        return ex.Response;
                    }
                }, request);
            };
        }

        /// <summary>
        /// On any exception this logs it, aborts the given request if there is one and returns the
        /// default of TResult, which is null for responses. Exceptions therefore never leave the
        /// async wrappers.
        /// </summary>
        private TResult PerformSafely<TResult>(Func<TResult> function, HttpWebRequest request = null)
        {
            try
            {
                return function();
            }
            catch (Exception ex)
            {
                AnalyticsService.TrackError(ex);

                if (request != null)
                {
                    request.Abort();
                }

                return default(TResult);
            }
        }

        /// <summary>
        /// The response is read synchronously. GetResponse throws WebException for non-success
        /// statuses, and that exception passes to the caller; the finally block closes any response
        /// that was obtained.
        /// </summary>
        private WebWorkerResponse GetHttpResponse(HttpWebRequest request)
        {
            HttpWebResponse response = null;

            try
            {
                response = request.GetResponse() as HttpWebResponse;

                var cookies = response.Headers.GetValues(SetCookie);

                string sessionId = null, sessionIdUTF = null;

                if (cookies != null)
                {
                    // Every Set-Cookie value is checked for all three names. A later match
                    // overwrites an earlier one, so when both session cookie names appear, the
                    // last one read wins.
                    foreach (var item in cookies)
                    {
                        if (!string.IsNullOrEmpty(item))
                        {
                            if (item.Contains(JSessionId))
                            {
                                // For "JSESSIONID=abc123; Path=/" the split gives JSESSIONID,
                                // abc123, " Path" and "/", so element 1 is abc123.
                                sessionId = item.Split(_cookieSeparators)[1];
                            }

                            if (item.Contains(HazelCastSessionId))
                            {
                                sessionId = item.Split(_cookieSeparators)[1];
                            }

                            if (item.Contains(SessionIdUTF))
                            {
                                sessionIdUTF = item.Split(_cookieSeparators)[1];
                            }
                        }
                    }
                }

                WebWorkerResponse wwr = null;
                // The body is decoded as UTF-8 whatever charset the response declares.
                using (var reader = new StreamReader(response.GetResponseStream(), Encoding.UTF8))
                {
                    wwr = new WebWorkerResponse(reader.ReadToEnd())
                    {
                        SessionId = sessionId,
                        SessionIdUTF = sessionIdUTF
                    };
                }

                return wwr;
            }
            finally
            {
                if (response != null)
                    response.Close();
            }
        }
    }
}
