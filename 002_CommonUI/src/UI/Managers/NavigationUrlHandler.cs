/*
 * Opens an absolute navigation URL. The URI parser splits it into a server URL, a user session and
 * navigation parameters, and those are handed to the relogin manager.
 */
using System;
using System.Threading.Tasks;
using Common.Infrastructure.Interfaces;
using Common.UI.Infrastructure.CrossAppNavigation.Interfaces;

namespace Common.UI.Managers
{
    public class NavigationUrlHandler : INavigationUrlHandler
    {
        protected INavigationUriParser NavigationUriParser { get; }

        protected IReloginManager ReloginManager { get; }

        public NavigationUrlHandler(INavigationUriParser navigationUriParser, IReloginManager reloginManager)
        {
            NavigationUriParser = navigationUriParser;
            ReloginManager = reloginManager;
        }

        /// <summary>
        /// Because this is async void, the caller cannot await or observe the relogin; strings that
        /// are not absolute URIs are ignored.
        /// </summary>
        public async void Open(string url)
        {
            if (Uri.TryCreate(url, UriKind.Absolute, out Uri uri))
            {
                await OpenUriAsync(uri).ConfigureAwait(false);
            }
        }

        private async Task OpenUriAsync(Uri uri)
        {
            // SetUri comes before the property reads below, which take their values from the
            // parser's current URI.
            NavigationUriParser.SetUri(uri);

            await ReloginManager.TryReloginAsync(
                NavigationUriParser.ServerUrl,
                NavigationUriParser.UserSession,
                NavigationUriParser.NavigationParams).ConfigureAwait(false);
        }
    }
}
