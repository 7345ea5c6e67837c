/*
 * A plain holder for a name and properties; it does not capture any context itself.
 */
using System.Collections.Generic;

namespace Common.Analytics
{
    public class PerformanceEvent
    {
        public string Name { get; set; }

        public IDictionary<string, string> Properties { get; set; }
    }
}
