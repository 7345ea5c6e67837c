using System;

namespace Common.Attributes
{
    /// <summary>
    ///  Marks a view model shown as the detail of a flyout whose side menu has the given view model.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class DetailAttribute : Attribute
    {
        public DetailAttribute(Type masterViewModelType)
        {
            MasterViewModelType = masterViewModelType;
        }

        public Type MasterViewModelType { get; }
    }
}
