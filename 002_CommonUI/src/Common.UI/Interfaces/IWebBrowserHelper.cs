using System.Threading.Tasks;

namespace Common.UI.Interfaces
{
    /// <summary>
    ///  The platform's web view storage; the platform hands it to DependencyService.
    /// </summary>
    public interface IWebBrowserHelper
    {
        Task ClearAllCookiesAsync();
    }
}
