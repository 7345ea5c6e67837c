namespace Common.UI.Interfaces
{
    /// <summary>
    ///  A page built in steps by the navigation service once its view model is set.
    /// </summary>
    public interface IPageInitializable
    {
        void Initialize();

        void BuildLayout();

        void ApplyStyles();

        void SetContext();

        void SetBindings();
    }
}
