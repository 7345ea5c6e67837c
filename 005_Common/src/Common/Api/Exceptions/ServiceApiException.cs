/*
 * Turns a failed API call into an exception with a title, a user-facing Message and the raw code
 * or text in InnerMessage. Constructors given a string pass it to ParseMessage, which looks it up
 * in ApiResources. Constructors given a WebException or AggregateException pick the message from
 * the HTTP status instead or, when there is no response, from whether the request timed out, and
 * mark the network offline.
 */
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

        public ServiceApiException()
        {
            Title = CommonResources.ErrorTitle;
        }

        public ServiceApiException(string message)
            : this()
        {
            InnerMessage = message;
            // ParseMessage is virtual, so an override in a subclass runs here, before that
            // subclass's own constructor body.
            ParseMessage(message);
        }

        public ServiceApiException(string message, Exception innerException)
            : base(message, innerException)
        {
            Title = CommonResources.ErrorTitle;
            InnerMessage = message;
            ParseMessage(message);
        }

        /// <summary>
        /// Only an inner WebException carries status details. Any other inner exception is passed
        /// on as null, which leads to the offline branch, but its message text is still kept.
        /// </summary>
        public ServiceApiException(AggregateException exception)
            : this(exception?.InnerException as WebException, exception?.InnerException?.Message ?? exception?.Message)
        {
        }

        public ServiceApiException(WebException exception)
            : this(exception, exception?.Message)
        {
        }

        private ServiceApiException(WebException exception, string text)
            : this()
        {
            InnerMessage = text;

            // Any HTTP response, even an error status, means the server was reached: a 401 gives
            // the session-expired text, and every other status gives the connection-failed text.
            if (exception?.Response is HttpWebResponse response)
            {
                IsUnauthorized = response.StatusCode == HttpStatusCode.Unauthorized;
                Message = IsUnauthorized ? ApiResources.session_expired_error_message : ApiResources.connection_failed_message;
            }
            else
            {
                NetworkStatus = NetworkStatus.Offline;
                // No response at all: a timeout gets its own text, and every other failure reads
                // as server not reachable.
                Message = exception?.Status == WebExceptionStatus.Timeout ? ApiResources.time_out_message : ApiResources.server_not_reachable_message;
            }
        }

        /// <summary>
        ///  Sets the text for a code the server sends; a code without a text is shown as it is.
        /// </summary>
        protected virtual void ParseMessage(string message)
        {
            if (string.IsNullOrEmpty(message))
            {
                Message = ApiResources.connection_failed_message;
            }
            else if (message == NullResponseCode)
            {
                Message = ApiResources.null_response_from_server_message;
            }
            else
            {
                // The code is looked up as a resource name in ApiResources.Culture.
                Message = ApiResources.ResourceManager.GetString(message, ApiResources.Culture) ?? message;
            }
        }
    }
}
