using System;
using System.Net;
using Common.Enums;

namespace Common.Api.Exceptions
{
    /// <summary>
    ///  Error of the transport or of the service: carries the code in <see cref="ApiException.InnerMessage"/>
    ///  and the text that the user sees in <see cref="ApiException.Message"/>.
    /// </summary>
    public class ServiceApiException : ApiException
    {
        public const string NullResponseCode = "error.null_response";

        public ServiceApiException(string message)
        {
            Title = CommonResources.ErrorTitle;
            InnerMessage = message;
            Message = message == NullResponseCode ? ApiResources.null_response_from_server_message : ParseMessage(message);
        }

        public ServiceApiException(AggregateException exception)
            : this(exception?.InnerException as WebException, exception?.InnerException?.Message ?? exception?.Message)
        {
        }

        public ServiceApiException(WebException exception)
            : this(exception, exception?.Message)
        {
        }

        private ServiceApiException(WebException exception, string text)
        {
            Title = CommonResources.ErrorTitle;
            InnerMessage = text;

            if (exception?.Response is HttpWebResponse response)
            {
                IsUnauthorized = response.StatusCode == HttpStatusCode.Unauthorized;
                Message = IsUnauthorized ? ApiResources.session_expired_error_message : ApiResources.connection_failed_message;
            }
            else if (exception?.Status == WebExceptionStatus.Timeout)
            {
                NetworkStatus = NetworkStatus.Offline;
                Message = ApiResources.time_out_message;
            }
            else
            {
                NetworkStatus = NetworkStatus.Offline;
                Message = ApiResources.server_not_reachable_message;
            }
        }

        /// <summary>
        ///  The text for a code the server sends; a code without a text is shown as it is.
        /// </summary>
        public static string ParseMessage(string code)
        {
            if (string.IsNullOrEmpty(code))
            {
                return ApiResources.connection_failed_message;
            }

            return ApiResources.ResourceManager.GetString(code, ApiResources.Culture) ?? code;
        }
    }
}
