/*
 * Base for login request bodies: the constructor sets fixed AppKeyId and AppKey strings and stamps
 * RequestTimestamp with the current UTC time in ticks.
 */
using System;

namespace Common.Api.Models.Login
{
    public abstract class BaseLoginApiModel
    {
        protected BaseLoginApiModel()
        {
            AppKeyId = "YOUR_APP_KEY_ID";
            AppKey = "YOUR_APP_KEY";
            RequestTimestamp = DateTime.UtcNow.Ticks;
        }

        public string AppKeyId { get; }
        public string AppKey { get; }
        public long RequestTimestamp { get; set; }
    }
}
