using System;

namespace Common.Attributes
{
    /// <summary>
    ///  Marks a navigator, or the view model it leads to, with a place of the app.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = true)]
    public abstract class NavigationAttribute : Attribute
    {
    }
}
