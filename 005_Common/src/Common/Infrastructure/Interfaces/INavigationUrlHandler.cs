namespace Common.Infrastructure.Interfaces
{
    /// <summary>
    ///  Opens the app at a URL that another app handed to it.
    /// </summary>
    public interface INavigationUrlHandler
    {
        void Open(string url);
    }
}
