using System.Collections.Generic;

namespace Common.Api.Models
{
    /// <summary>
    ///  Features the server turns on, per application.
    /// </summary>
    public class FeaturesApiModel
    {
        public IEnumerable<string> Impact { get; set; }
    }
}
