/*
 * Base class for server API calls, holding static connection state that every derived service
 * shares: the server URL, the ping path and two session ids. A derived service calls
 * GetApiResultAsync or GetSimpleResultAsync, which run GetJson on the thread pool. GetJson builds
 * the URL, serializes the body and calls the web worker with the stored session ids, retrying some
 * failures. Successful result models refresh the session ids. An ApiException becomes a failure
 * model or a default value, after HandleApiCallExceptionsAsync may have notified the UI through
 * the messaging service and waited for its reply.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Autofac;
using Common.Api.Exceptions;
using Common.Api.Interfaces;
using Common.Api.Models;
using Common.Enums;
using Common.Helpers;
using Common.Infrastructure;
using Common.Infrastructure.DataServices.Interfaces;
using Common.Infrastructure.Interfaces;
using Common.Infrastructure.Extensions;
using Xamarin.Forms;

namespace Common.Api.Abstract
{
    public abstract class ApiService
    {
        /// <summary>
        /// The request URL is formed from ServerUrl and this fixed path, so ServerUrl must be set
        /// before a derived service builds its request URL.
        /// </summary>
        protected static string BaseUrl => $"{ServerUrl}/webservices/rest/mobile/";

        private static string UserAgent { get; }

        #region Fields

        /// <summary>
        /// This query pair is appended to every request URL in GetJson.
        /// </summary>
        private const string UrlPostfixForExntendedSession = "apiversion=2";

        private static readonly IWebWorkerService _webWorkerService;

        private static readonly IMessagingService _messagingService;

        #endregion

        #region Properties
        public static string ServerUrl { get; set; }

        public static string PingPath { get; set; }

        public static string SessionId { get; set; }

        public static string SessionIdUTF { get; set; }

        #endregion

        #region Constructors
        /// <summary>
        /// This runs once, before the first static member is used. It needs a registered
        /// IWebWorkerService and a BaseApp whose container is built; if it throws, the type can no
        /// longer be used.
        /// </summary>
        static ApiService()
        {
            _webWorkerService = DependencyService.Get<IWebWorkerService>();
            UserAgent = GetUserAgent();
            _messagingService = ((BaseApp)Application.Current).Container.Resolve<IMessagingService>();
        }
        #endregion
        #region Methods

        #region Static methods

        public static async Task<NetworkStatus> CheckServerReachabilityAsync(int timeout = 5000)
        {
            NetworkStatus netStatus;
            // When ServerUrl is empty, the method returns Offline without making any network call.
            if (string.IsNullOrEmpty(ServerUrl))
            {
                netStatus = NetworkStatus.Offline;
            }
            else
            {
                // When a PingPath is set, it is joined with a slash; for example, PingPath ping
                // checks ServerUrl + /ping.
                netStatus = await _webWorkerService.CheckNetworkStatusAsync(ServerUrl + (string.IsNullOrEmpty(PingPath) ? string.Empty : "/" + PingPath), timeout).ConfigureAwait(false);
            }
            return netStatus;
        }

        #endregion

        /// <summary>
        ///  Method wrapper of api service call.
        ///  Handle API exception.
        ///  </summary>
        /// <param name="apiParams">API params</param>
        /// <param name="errorHandling">ErrorHandling flags</param>
        /// <param name="errorHandler">Action to handle error message and code returned in result model</param>
        /// <returns>Result model</returns>
        protected async Task<TResultModel> GetApiResultAsync<TResultModel>(ApiParams apiParams, Action<TResultModel> errorHandler = null, ErrorHandlingFlags errorHandling = ErrorHandlingFlags.AllErrors) where TResultModel : BaseResultApiModel, new()
        {
            try
            {
                string apiResponse = string.Empty;
                var webWorkerResponse = await ApiService.GetJsonAsync(apiParams).ConfigureAwait(false);
                apiResponse = webWorkerResponse.ResponseString;
                var workerResult = SerializationHelper.DeserializeObject<TResultModel>(webWorkerResponse.ResponseString);

                // With the EmulateError flag, even a good response is treated as failed, which
                // exercises the error path. AllErrors excludes this flag.
                workerResult.Success &= !errorHandling.HasFlag(ErrorHandlingFlags.EmulateError);

                if (!workerResult.Success)
                {
                    // Handle error method
                    if (workerResult.Message == null && workerResult is SimpleResultApiModel<BaseApiContentMap> simpleResult && simpleResult.ContentMap?.MessageList?.FirstOrDefault() != null)
                    {
                        workerResult.Message = simpleResult.ContentMap.MessageList.First().Key;
                    }

                    // The error handler runs only for failed responses. An ApiException takes the
                    // catch path instead and never reaches it.
                    errorHandler?.Invoke(workerResult);
                }
                else
                {
                    // Each session id is replaced only after a successful response that carries
                    // one, so a failed call keeps the previous ids.
                    if (webWorkerResponse.SessionId != null)
                    {
                        SessionId = webWorkerResponse.SessionId;
                    }

                    if (webWorkerResponse.SessionIdUTF != null)
                    {
                        SessionIdUTF = webWorkerResponse.SessionIdUTF;
                    }
                }

                return workerResult;
            }
            catch (ApiException apex)
            {
                // The UI is notified only if a network flag is set; with None or EmulateError
                // alone, the failure model is returned silently.
                if (errorHandling.HasFlag(ErrorHandlingFlags.NetworkErrors) || errorHandling.HasFlag(ErrorHandlingFlags.MissingNetworkErrors))
                {
                    await HandleApiCallExceptionsAsync(apex, errorHandling).ConfigureAwait(false);
                }

                return new TResultModel
                {
                    Message = apex.Message,
                    ErrorCode = apex.InnerMessage,
                    IsUnauthorized = apex.IsUnauthorized,
                    NetworkStatus = apex.NetworkStatus
                };
            }
        }

        /// <summary>
        ///  Method wrapper of api service call.
        ///  Handle API exception.
        ///  </summary>
        /// <param name="apiParams">API params</param>
        /// <param name="errorHandling">ErrorHandling flags</param>
        /// <param name="finallyAction">Delegate to run in finally</param>
        /// <returns>Result model</returns>
        protected async Task<T> GetSimpleResultAsync<T>(ApiParams apiParams, ErrorHandlingFlags errorHandling = ErrorHandlingFlags.AllErrors, Action finallyAction = null)
            where T : struct
        {
            try
            {
                var webWorkerResponse = await ApiService.GetJsonAsync(apiParams).ConfigureAwait(false);
                // T is a value type, for example bool, so the ApiException path below returns
                // default(T), which for bool is false. A real false result cannot be told apart
                // from a failure.
                return SerializationHelper.DeserializeObject<T>(webWorkerResponse.ResponseString);
            }
            catch (ApiException apiException)
            {
                if (errorHandling.HasFlag(ErrorHandlingFlags.NetworkErrors) || errorHandling.HasFlag(ErrorHandlingFlags.MissingNetworkErrors))
                {
                    await HandleApiCallExceptionsAsync(apiException, errorHandling).ConfigureAwait(false);
                }

                return default(T);
            }
            finally
            {
                // The finally action runs on success, after any awaited notification, and also
                // when a non-ApiException error such as a deserialization failure propagates.
                finallyAction?.Invoke();
            }
        }

        /// <summary>
        /// The cases are checked in order: any status other than Online (including Redirect) first,
        /// then unauthorized, then all other errors. The method does not finish until its
        /// TaskCompletionSource is completed, either here or by whoever receives the message.
        /// </summary>
        protected virtual async Task HandleApiCallExceptionsAsync(ApiException exception, ErrorHandlingFlags errorHandling)
        {
            if (exception == null)
            {
                throw new ArgumentNullException(nameof(exception));
            }

            var tcs = new TaskCompletionSource<bool>();

            if (exception.NetworkStatus != NetworkStatus.Online)
            {
                var handleMissingNetworkExceptions = errorHandling.HasFlag(ErrorHandlingFlags.MissingNetworkErrors);

                if (handleMissingNetworkExceptions)
                {
                    // GetResource returns its input unchanged, so this key is the same
                    // ServiceLayerErrorMessageKey name used in the final branch.
                    _messagingService.Send(this, GetResource(MessagingCenterKey.ServiceLayerErrorMessageKey.ToString()),
                        new NotificationArguments<(string title, string message)>
                        {
                            TaskCompletionSource = tcs,
                            Argument = (CommonResources.InternetConnectionTitle, exception.Message)
                        });
                }
                else
                {
                    // The task is completed at once so that the await at the end does not block
                    // when no notification is sent.
                    tcs.TrySetResult(false);
                }
            }
            else if (exception.IsUnauthorized)
            {
                // A session-expired message is sent whatever the flags are.
                _messagingService.Send(this, MessagingCenterKey.SessionExpiredErrorMessageKey.ToString(), new NotificationArguments<object>
                {
                    TaskCompletionSource = tcs
                });
            }
            else
            {
                var handleNetworkExceptions = errorHandling.HasFlag(ErrorHandlingFlags.NetworkErrors);
                if (handleNetworkExceptions)
                {
                    _messagingService.Send(this, MessagingCenterKey.ServiceLayerErrorMessageKey.ToString(),
                        new NotificationArguments<(string title, string message)>
                        {
                            TaskCompletionSource = tcs,
                            Argument = (exception.Title, exception.Message)
                        });
                }
                else
                {
                    tcs.TrySetResult(false);
                }
            }

            await tcs.Task.ConfigureAwait(false);
        }
        #endregion

        #region Private methods

        /// <summary>
        ///  Calling web worker (async) to get Json data from site
        /// </summary>
        /// <returns>
        ///  WebWorkerResponse with ResponseString and Title (if error)
        /// </returns>
        private static async Task<WebWorkerResponse> GetJsonAsync(ApiParams apiParams)
        {
            // Task.Run moves the synchronous download and its retries off the calling thread.
            return await Task.Run(() => GetJson(apiParams)).ConfigureAwait(false);
        }

        private static WebWorkerResponse GetJson(ApiParams apiParams)
        {
            // The query separator depends on whether the URL already has a query; for example,
            // /login becomes /login?apiversion=2, and /items?id=5 gets &apiversion=2. new Uri
            // requires an absolute URL.
            string url = apiParams.Url + (string.IsNullOrEmpty(new Uri(apiParams.Url).Query) ? "?" : "&") + UrlPostfixForExntendedSession;
            string data = SerializationHelper.SerializeObject(apiParams.Body, apiParams.SerializationType, apiParams.SerializeSettings);

            // At most three attempts are made. An AggregateException or WebException fails at
            // once, wrapped in a ServiceApiException; any other exception is retried.
            var retryCount = 0;
            var maxRetryCount = 3;

            while (retryCount < maxRetryCount)
            {
                try
                {
                    var response = _webWorkerService.DownloadString(url, data, ApiService.SessionId, ApiService.SessionIdUTF, apiParams.TimeOut, apiParams.HttpMethod, UserAgent);
                    if (string.IsNullOrEmpty(response.ResponseString))
                    {
                        // An empty body is thrown inside the try block, so it is caught by the
                        // general handler below and retried like any other failure.
                        throw new ServiceApiException("error.null_response");
                    }

                    return response;
                }
                catch (AggregateException aggex)
                {
                    // Workaround for HttpClient problem on Android API 21 - 24
                    throw new ServiceApiException(aggex);
                }
                catch (System.Net.WebException webex)
                {
                    // iOS for stackoverflow
                    throw new ServiceApiException(webex);
                }
                catch (Exception ex)
                {
                    // Workaround for HttpClient problem on Android N (7.0)
                    retryCount++;
                    // Trace: failures on attempts one and two raise the count to 1 and 2 and the
                    // loop continues; on attempt three the count reaches 3 and the exception is
                    // thrown. A timed-out message is thrown immediately.
                    if (retryCount >= maxRetryCount || ex.Message == "The request timed out")
                    {
                        // An ApiException is rethrown as it is; any other exception is wrapped
                        // using only its message.
                        throw (ex is ApiException) ? ex : new ServiceApiException(ex?.Message);
                    }
                }
            }
            return new WebWorkerResponse(string.Empty);
        }

        private static string GetUserAgent()
        {
            var devInfo = DependencyService.Get<IDeviceInfo>();
            if (devInfo != null)
            {
                // The user agent follows the pattern AppType/version (device; os;), where G
                // formats the application type as its enum name.
                return string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0:G}/{1} ({2}; {3};)", Infrastructure.AppState.BaseAppSettings.Instance.ApplicationType, devInfo.GetApplicationVersion(), devInfo.GetDeviceName(), devInfo.GetDeviceOSVersion());
            }

            // When no IDeviceInfo is registered, the user agent is empty.
            return string.Empty;
        }

        private static string GetResource(string resourceName)
        {
            return resourceName;
        }

        #endregion
    }
}
