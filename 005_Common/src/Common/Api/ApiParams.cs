using System.Net.Http;
using Common.Helpers;
using Newtonsoft.Json;

namespace Common.Api
{
    /// <summary>
    ///  Describes one call of the back-office API: where, how and what is sent.
    /// </summary>
    public class ApiParams
    {
        public const int DefaultTimeOut = 30000;

        public string Url { get; set; }

        public HttpMethod HttpMethod { get; set; } = HttpMethod.Get;

        public object Body { get; set; }

        /// <summary>
        ///  Timeout of the request in milliseconds.
        /// </summary>
        public int TimeOut { get; set; } = DefaultTimeOut;

        public bool CheckHostAccess { get; set; }

        public JsonSerializerSettings SerializeSettings { get; set; }

        public SerializationType SerializationType { get; set; }
    }
}
