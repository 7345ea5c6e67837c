using System;

namespace Common.Attributes
{
    /// <summary>
    ///  Tells whether a view model's page is kept when the app sleeps and restored at the next start.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class PageRestoringAttribute : Attribute
    {
        public PageRestoringAttribute(bool isRestoringEnabled)
        {
            IsRestoringEnabled = isRestoringEnabled;
        }

        public bool IsRestoringEnabled { get; }
    }
}
