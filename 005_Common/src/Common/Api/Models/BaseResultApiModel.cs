using Common.Enums;

namespace Common.Api.Models
{
    /// <summary>
    ///  Envelope of every answer of the server.
    /// </summary>
    public class BaseResultApiModel
    {
        public bool Success { get; set; }

        public string Message { get; set; }

        public string ErrorCode { get; set; }

        public bool IsUnauthorized { get; set; }

        public NetworkStatus NetworkStatus { get; set; } = NetworkStatus.Online;
    }
}
