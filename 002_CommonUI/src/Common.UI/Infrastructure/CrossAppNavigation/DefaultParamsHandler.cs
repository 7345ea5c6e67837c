/*
 * Default stack rebuild after a cross-app launch. It acts only when a relogin finished, and it
 * ignores needToRelogin and the navigation params. Its three awaited steps run in order: removal
 * by an index based on the current stack count, a push of the page marked with HomeAttribute, then
 * removal at index 1.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Common.Attributes;
using Common.Infrastructure.Interfaces;
using Common.Infrastructure.Interfaces.NavigationStackBuilder;
using Common.UI.Infrastructure.CrossAppNavigation.Interfaces;

namespace Common.UI.Infrastructure.CrossAppNavigation
{
    internal class DefaultParamsHandler : IParamsHandler
    {
        public DefaultParamsHandler(INavigationService navigationService, 
            INavigationStackBuilder navigationStackBuilder)
        {
            NavigationService = navigationService;
            NavigationStackBuilder = navigationStackBuilder;
        }

        protected INavigationService NavigationService { get; }

        protected INavigationStackBuilder NavigationStackBuilder { get; }

        public async Task CreateNavigationStackAsync(bool needToRelogin, bool reloginDone, IList<object> navigationParams)
        {
            if (reloginDone) // separate branch to avoid displaying login page
            {
                // The index is taken from the stack count before anything is pushed. The later
                // removal at index 1 runs after the home page is on the stack.
                await NavigationService.RemovePenultimateAsync(NavigationService.NavigationStackCount - 2).ConfigureAwait(false);
                await NavigationService.PushByAttributeAsync<HomeAttribute>()
                    .ConfigureAwait(false);
                await NavigationService.RemovePenultimateAsync(1).ConfigureAwait(false);
            }
        }
    }
}
