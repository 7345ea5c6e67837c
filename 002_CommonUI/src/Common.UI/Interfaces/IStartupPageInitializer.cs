/*
 * Starts initialising the startup page; the call returns void, so there is nothing to await.
 */
namespace Common.UI.Interfaces
{
    public interface IStartupPageInitializer
    {
        void InitializeAsync();
    }
}
