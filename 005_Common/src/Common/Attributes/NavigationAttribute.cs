using System;

namespace Common.Attributes
{
    /// <summary>
    ///  Marks a navigator, or a view model, with the place of the app it leads to.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class NavigationAttribute : Attribute
    {
        public bool IsAnimated { get; set; } = true;
    }
}
