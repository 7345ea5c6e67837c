using System.Collections.Generic;

namespace Common.Api.Models
{
    public class BaseApiContentMap
    {
        public List<ApiMessage> MessageList { get; set; }
    }

    /// <summary>
    ///  A message of the server: its key is an error code.
    /// </summary>
    public class ApiMessage
    {
        public string Key { get; set; }
    }
}
