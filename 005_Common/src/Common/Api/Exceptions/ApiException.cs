/*
 * Carries API failure details in its own Message property, which hides Exception.Message. Only the
 * two-argument constructor also passes the text to the base, so Exception.Message shows it only
 * then. Every constructor starts NetworkStatus at Online. Only subclasses can set Title,
 * InnerMessage and IsUnauthorized.
 */
using System;
using Common.Enums;

namespace Common.Api.Exceptions
{
    public class ApiException : Exception
    {
        public string Title { get; protected set; }
        public new string Message { get; protected set; }
        public string InnerMessage { get; protected set; }
        public bool IsUnauthorized { get; protected set; }
        public NetworkStatus NetworkStatus { get; set; }

        public ApiException(string message = null)
        {
            NetworkStatus = NetworkStatus.Online;
            Message = message;
        }

        /// <summary>
        /// A call with no arguments binds here, not to the optional-parameter overload, so Message
        /// stays null.
        /// </summary>
        public ApiException()
        {
            NetworkStatus = NetworkStatus.Online;
        }

        public ApiException(string message, Exception innerException)
            : base(message, innerException)
        {
            NetworkStatus = NetworkStatus.Online;
            Message = message;
        }
    }
}
