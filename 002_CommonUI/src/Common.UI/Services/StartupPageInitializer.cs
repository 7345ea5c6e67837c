/*
 * Rebuilds the saved navigation state when the app starts. Restoration runs only while the stack
 * holds fewer than two pages. The stored entries are read, the last one is restored as the top
 * page, or login is pushed when nothing is stored, and the remaining entries rebuild the stack
 * beneath it. Afterwards the store is overwritten with an empty set, so the same pages are not
 * restored again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Common.Infrastructure.Interfaces;
using Common.Infrastructure.PageRestore;
using Common.Infrastructure.PageRestore.Interfaces;
using Common.UI.Interfaces;
using Common.UI.ViewModels.Login;
using Common.ViewModels;
using Xamarin.Forms;

namespace Common.UI.Services
{
    internal class StartupPageInitializer : IStartupPageInitializer
    {
        protected INavigationService NavigationService { get; }
        private IPageRestoreService PageRestoreService { get; }
        private IPagesStateStorage PageStateStorage { get; }

        public StartupPageInitializer(INavigationService navigationService, 
            IPageRestoreService pageRestoreService, 
            IPagesStateStorage pagesStateStorage)
        {
            NavigationService = navigationService;
            PageRestoreService = pageRestoreService;
            PageStateStorage = pagesStateStorage;
        }

        public async void InitializeAsync()
        {
            if (NavigationService.NavigationStackCount < 2)
            {
                var pagesRestoreInfo = PageStateStorage.GetStoredPagesInfo().ToList();
                
                // Must run first, because it removes the top entry from the list, or on Android
                // adds a login entry, before the rest of the stack is rebuilt.
                await RestoreTopPageAsync(pagesRestoreInfo).ConfigureAwait(false);
                RestorePagesBeforeTop(pagesRestoreInfo);
                PageStateStorage.StorePages(Array.Empty<BasePageViewModel>());
            }
        }

        private async Task RestoreTopPageAsync(IList<PageRestoreInfo> pagesRestoreInfo)
        {
            // A page already on the stack counts as a splash screen; in that case no top page is
            // restored or pushed here.
            bool hasSplashScreen = NavigationService.NavigationStackCount > 0;
            if (!hasSplashScreen)
            {
                // The last stored entry is the top page. For stored [A, B] on an empty stack, B is
                // restored and [A] is passed on to rebuild the stack.
                var pageRestoreInfo = pagesRestoreInfo.LastOrDefault();
                if (pageRestoreInfo != null)
                {
                    PageRestoreService.RestoreTopPage(PageStateStorage, null);
                    pagesRestoreInfo.Remove(pageRestoreInfo);
                }
                else
                {
                    await NavigationService.PushAsync<LoginViewModel>().ConfigureAwait(false);
                }
            }
            // With a splash screen on Android and nothing stored, a login entry is added so the
            // stack rebuild restores the login page.
            if (Device.RuntimePlatform == Device.Android && hasSplashScreen
                && pagesRestoreInfo.Count == 0)
            {
                pagesRestoreInfo.Add(new PageRestoreInfo { ViewModelType = typeof(LoginViewModel) });
            }
        }

        private void RestorePagesBeforeTop(IList<PageRestoreInfo> pagesRestoreInfo)
        {
            PageRestoreService.RestoreNavigationStack(PageStateStorage, pagesRestoreInfo);
        }
    }
}
