using System;

namespace Common.Analytics
{
    /// <summary>
    ///  The name under which a page's view model is tracked.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class AnalyticsPageAttribute : Attribute
    {
        public AnalyticsPageAttribute(string name)
        {
            Name = name;
        }

        public string Name { get; }
    }
}
