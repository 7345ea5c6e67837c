/*
 * Manages the app's page stack on a Xamarin.Forms NavigationPage, creating each page and its view
 * model from a dependency container. One of the two Initialize overloads must run first: it
 * installs the NavigationPage as the application's main page and wraps its navigation in a proxy
 * that moves every stack change onto the main thread. A push resolves a view model, resolves and
 * initializes its page, hands optional data to the view model's Prepare method, and tells the
 * outgoing view model it is being left. View models marked with DetailAttribute are shown inside a
 * shared flyout page instead of being pushed. Pops can first deliver a result object to view
 * models lower in the stack, and the page stack can be saved to and rebuilt from an
 * IPagesStateStorage.
 */
using Common.Attributes;
using Common.Infrastructure;
using Common.Infrastructure.Extensions;
using Common.Infrastructure.Interfaces;
using Common.Infrastructure.PageRestore;
using Common.Infrastructure.PageRestore.Interfaces;
using Common.Services;
using Common.UI.Helpers;
using Common.UI.Interfaces;
using Common.UI.ViewModels.Master;
using Common.ViewModels;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace Common.UI.Services
{
    /// <summary>
    /// Handles navigation inside the application. 
    /// </summary>
    public class NavigationService : INavigationService, IPageRestoreService
    {
        /// <summary>
        /// Subtracted from the stack count to index the page just beneath the top one; with a stack
        /// of 3 pages, index 3 - 2 = 1.
        /// </summary>
        private const int BeforeTopPageStackIndexOffset = 2;

        private readonly IToastsService _toastsService;
        private readonly INavigatorContainer _navigatorContainer;
        private readonly ISideMenuNavigationStateStorage _sideMenuNavigationStateStorage;
        /// <summary>
        /// Both this field and _innerNavigation stay null until an Initialize overload runs;
        /// CheckNotInitialized treats either one being set as already initialized.
        /// </summary>
        private IDependencyContainer _dependencyContainer;
        /// <summary>
        /// Points to the UINavigationProxy around the root NavigationPage, so every page change
        /// made through it is marshalled to the main thread.
        /// </summary>
        private INavigation _innerNavigation;

        public NavigationService(IToastsService toastsService, INavigatorContainer navigatorContainer, ISideMenuNavigationStateStorage sideMenuNavigationStateStorage)
        {
            _toastsService = toastsService;
            _navigatorContainer = navigatorContainer;
            _sideMenuNavigationStateStorage = sideMenuNavigationStateStorage;
        }

        /// <inheritdoc/>
        public int NavigationStackCount => _innerNavigation.NavigationStack.Count;

        /// <inheritdoc/>
        public void Initialize<TViewModel, TNavigationData>(IDependencyContainer dependencyContainer, TNavigationData navigationData)
            where TViewModel : BasePageViewModel
            where TNavigationData : class
        {
            // Initialize can succeed only once per instance; a second call throws.
            CheckNotInitialized();

            _dependencyContainer = dependencyContainer;

            // Builds the root page for TViewModel, prepares its view model with the data, and
            // makes it the application's main page.
            SetupRootPage(typeof(TViewModel), navigationData);
        }

        /// <inheritdoc/>
        public void Initialize(IDependencyContainer dependencyContainer)
        {
            CheckNotInitialized();

            _dependencyContainer = dependencyContainer;

            // Starts with an empty NavigationPage; the first push becomes its root page.
            InitializeNavigationPage(initialPage: null);
        }

        /// <inheritdoc/>
        public Task PushAsync<TViewModel>()
            where TViewModel : BasePageViewModel
        {
            // Null data typed as object makes GetPageForNavigation look for a Prepare(object)
            // method on the view model.
            return PushInternalAsync<object>(null, typeof(TViewModel));
        }

        /// <inheritdoc/>
        public Task PushAsync(Type viewModelType)
        {
            return PushInternalAsync<object>(null, viewModelType);
        }

        /// <inheritdoc/>
        public Task PushAsync<TViewModel, TNavigationData>(TNavigationData navigationData)
            where TViewModel : BasePageViewModel
            where TNavigationData : class
        {
            return PushInternalAsync(navigationData, typeof(TViewModel));
        }

        /// <inheritdoc/>
        public async Task PushByAttributeAsync<TAttribute>()
            where TAttribute : NavigationAttribute
        {
            await PushByAttributeInternalAsync<TAttribute, object>(null).ConfigureAwait(false);
        }

        /// <inheritdoc/>
        public async Task PushByAttributeAsync<TAttribute, TNavigationData>(TNavigationData navigationData)
            where TAttribute : NavigationAttribute
            where TNavigationData : class
        {
            await PushByAttributeInternalAsync<TAttribute, TNavigationData>(navigationData).ConfigureAwait(false);
        }

        /// <inheritdoc/>
        public async Task PopAsync(bool animated = true)
        {
            // Unlike PopToRootAsync, this also hides the popped page's toast and raises its
            // navigating-from notification.
            await NavigateBackAsyncInternal(animated).ConfigureAwait(false);
        }

        /// <inheritdoc/>
        public async Task PopAsync<TResult>(TResult result, bool animated = true)
        {
            // A null result is not delivered to anyone; the page is still popped.
            if (result != null)
            {
                var currentPage = _innerNavigation.NavigationStack.Last();

                // The result goes to every page beneath the top one, not only the page that
                // becomes visible; for a stack [A, B, C], A and B both get OnScreenResult before C
                // is popped.
                foreach (var page in _innerNavigation.NavigationStack
                    .TakeWhile(page => page != currentPage))
                {
                    RaiseOnScreenResult(page.BindingContext, result);
                }
            }

            await NavigateBackAsyncInternal(animated).ConfigureAwait(false);
        }

        /// <inheritdoc/>
        public Task PopToRootAsync()
        {
            // Always animated, and it skips the toast hiding and navigating-from steps that
            // PopAsync runs.
            return _innerNavigation.PopToRootAsync(animated: true);
        }

        /// <inheritdoc/>
        public async Task PopUntilAsync<TViewModel>(bool animated = true)
        {
            // With three or more pages, pages beneath the top are removed one at a time until the
            // page just beneath the top is bound to TViewModel, then the top page is popped. For
            // [Root, A, B, C] with target A: B is removed, leaving [Root, A, C], then C is popped,
            // leaving [Root, A].
            if (_innerNavigation.NavigationStack.Count > BeforeTopPageStackIndexOffset)
            {
                while (IsValidNavigationStackIndex() && !ContextOfType(_innerNavigation.NavigationStack[_innerNavigation.NavigationStack.Count - BeforeTopPageStackIndexOffset].BindingContext, typeof(TViewModel)))
                {
                    // Only the root page and the top page remain and the root is not a match
                    // either, so the search fails; pages already removed stay removed.
                    if (_innerNavigation.NavigationStack.Count == BeforeTopPageStackIndexOffset)
                    {
                        throw new InvalidOperationException($"Page bound to {typeof(TViewModel)} not found in stack.");
                    }

                    if (IsValidNavigationStackIndex())
                    {
                        var page = _innerNavigation.NavigationStack[_innerNavigation.NavigationStack.Count - BeforeTopPageStackIndexOffset];
                        _innerNavigation.RemovePage(page);
                    }
                }

                await _innerNavigation.PopAsync(animated).ConfigureAwait(false);
            }
            else if (IsValidNavigationStackIndex() && ContextOfType(_innerNavigation.NavigationStack[_innerNavigation.NavigationStack.Count - BeforeTopPageStackIndexOffset].BindingContext, typeof(TViewModel)) && _innerNavigation.NavigationStack.Count > 1)
            {
                await _innerNavigation.PopAsync(animated).ConfigureAwait(false);
            }
        }

        /// <inheritdoc/>
        public async Task PopUntilAsync<TViewModel, TResult>(TResult result)
        {
            if (result != null)
            {
                // Delivers the result to the lowest page bound to TViewModel; First throws before
                // any page is popped if no page matches.
                var page = _innerNavigation.NavigationStack.First(page => ContextOfType(page.BindingContext, typeof(TViewModel)));

                RaiseOnScreenResult(page.BindingContext, result);
            }

            await PopUntilAsync<TViewModel>(true).ConfigureAwait(false);
        }

        /// <inheritdoc/>
        public async Task RemovePenultimateAsync(int numberOfPages)
        {
            // Runs on the main thread because it reads and changes the stack several times in a
            // row.
            await DeviceExtensions.BeginInvokeOnMainThreadAsync(() =>
            {
                var navigationStack = _innerNavigation.NavigationStack;

                // Removes the page just beneath the top each round and never removes the top page
                // itself; for [A, B, C, D] with 2, C and then B are removed, leaving [A, D].
                while (numberOfPages-- > 0 && navigationStack.Count > 1)
                {
                    _innerNavigation.RemovePage(navigationStack[navigationStack.Count - 2]);
                }
            }).ConfigureAwait(false);
        }

        /// <inheritdoc/>
        public Task RemovePenultimateWithResultAsync<TResult>(TResult result, int numberOfPages = 1)
            where TResult : class
        {
            // Every page beneath the top receives the result, including pages that the removal
            // below then drops. Unlike PopAsync<TResult>, a null result is still passed on.
            var currentPage = _innerNavigation.NavigationStack.Last();

            foreach (var page in _innerNavigation.NavigationStack
                .TakeWhile(page => page != currentPage))
            {
                RaiseOnScreenResult(page.BindingContext, result);
            }

            return RemovePenultimateAsync(numberOfPages);
        }

        /// <inheritdoc/>
        public void RemoveAll(bool removeRootPage)
        {
            // Keeps the top page and, unless removeRootPage is true, the root page as well. For
            // [R, A, B, C], false gives 4 - 2 = 2 pages to remove (B and A), leaving [R, C]; true
            // gives 3, leaving [C].
            var countToPop = _innerNavigation.NavigationStack.Count - (removeRootPage ? 1 : 2);
            if (countToPop > 0)
            {
                // The top-down order is skipped past the top page, then materialized with ToList
                // before any removal, so the stack is not enumerated while it changes.
                _innerNavigation
                    .NavigationStack
                    .Reverse()
                    .Skip(1)
                    .Take(countToPop)
                    .ToList()
                    .ForEach(page => _innerNavigation.RemovePage(page));
            }
        }

        /// <inheritdoc/>
        public void SavePagesState(IPagesStateStorage stateStorage)
        {
            if (stateStorage is null)
            {
                throw new System.ArgumentNullException(nameof(stateStorage));
            }

            var pages = _innerNavigation.NavigationStack;

            // View models are stored bottom to top. A view model is left out only when its type
            // carries PageRestoringAttribute with IsRestoringEnabled false; a type without the
            // attribute is stored.
            var storedPages = pages
                .Select(p => p.BindingContext)
                .OfType<BasePageViewModel>()
                .Where(vm => vm.GetType().GetCustomAttribute<PageRestoringAttribute>()?.IsRestoringEnabled ?? true);

            stateStorage.StorePages(storedPages);
        }

        /// <inheritdoc/>
        public void RestoreTopPage(IPagesStateStorage stateStorage, IEnumerable<PageRestoreInfo> pagesRestoreInfo = null)
        {
            if (stateStorage is null)
            {
                throw new System.ArgumentNullException(nameof(stateStorage));
            }

            if (pagesRestoreInfo is null)
            {
                // Without explicit info, the stored list is read from the storage; its last entry
                // is the page that was on top.
                pagesRestoreInfo = stateStorage.GetStoredPagesInfo().ToList();
            }

            var restoreInfo = pagesRestoreInfo.LastOrDefault();

            if (restoreInfo != null)
            {
                var pageToRestore = RestorePage(stateStorage, restoreInfo);

                // The push is started without awaiting it, so the restored page may not be on the
                // stack yet when this method returns.
                _innerNavigation.PushAsync(pageToRestore, animated: true);
            }
        }

        /// <inheritdoc/>
        public void RestoreNavigationStack(IPagesStateStorage stateStorage, IEnumerable<PageRestoreInfo> pagesInfo)
        {
            if (stateStorage is null)
            {
                throw new System.ArgumentNullException(nameof(stateStorage));
            }

            // Restored pages go beneath the current bottom page, so the page already shown stays
            // on top.
            var firstPage = _innerNavigation.NavigationStack.First();

            // Going through the list in reverse keeps the saved order. For [P1, P2, P3] over [X],
            // P3 goes before X, then P2 before P3, then P1 before P2, giving [P1, P2, P3, X].
            foreach (var restoreInfo in pagesInfo.Reverse())
            {
                var pageToRestore = RestorePage(stateStorage, restoreInfo);
                _innerNavigation.InsertPageBefore(pageToRestore, firstPage);

                firstPage = pageToRestore;
            }
        }

        /// <summary>
        /// Runs the page setup steps in a fixed order; Initialize and BuildLayout go to the main
        /// thread, and the later steps run on the calling thread.
        /// </summary>
        private static void InitializePage(IPageInitializable initialPage)
        {
            DeviceExtensions.InvokeOnMainThread(initialPage.Initialize);
            DeviceExtensions.InvokeOnMainThread(initialPage.BuildLayout);
            initialPage.ApplyStyles();
            initialPage.SetContext();
            initialPage.SetBindings();

            if (initialPage is ContentPage contentPage)
            {
                contentPage.SetupAutomationIds();
            }
        }

        private static void TrackScreen(Type viewModelType)
        {
            // Screens whose page name is null or whitespace are not sent to analytics.
            string screenName = viewModelType.GetPageName();

            if (!string.IsNullOrWhiteSpace(screenName))
            {
                AnalyticsService.Instance.TrackScreen(screenName);
            }
        }

        /// <summary>
        /// Returns the same page it is given; its only effect is calling Prepare on the page's view
        /// model.
        /// </summary>
        private static Page GetPageForNavigation(Page page, object navigationData)
        {
            var result = page;
            var bindingContextType = page.BindingContext.GetType();

            // Uses reflection to look for a public Prepare method whose parameter fits the runtime
            // type of the data, or object when the data is null. If no such method exists, nothing
            // is invoked and no error is raised.
            var navigateMethod = bindingContextType.GetRuntimeMethod(nameof(INavigateToViewModel<object>.Prepare), new[] { navigationData?.GetType() ?? typeof(object) });
            navigateMethod?.Invoke(page.BindingContext, new[] { navigationData });

            return result;
        }

        /// <summary>
        /// For a flyout page, its detail view model is told first, then the flyout view model
        /// itself if it also implements the interface.
        /// </summary>
        private static async Task RaiseOnNavigateFromAsync(object viewModel)
        {
            if (viewModel is FlyoutPageViewModel flyoutPageViewModel && flyoutPageViewModel.DetailViewModel is INavigationFromAwareAsync detailViewModelWithNavigationFrom)
            {
                await detailViewModelWithNavigationFrom.OnNavigatingFromAsync().ConfigureAwait(false);
            }

            if (viewModel is INavigationFromAwareAsync viewModelWithNavigationFrom)
            {
                await viewModelWithNavigationFrom.OnNavigatingFromAsync().ConfigureAwait(false);
            }
        }

        /// <summary>
        /// The detail page must be bound to a DetailPageViewModel, or the cast throws.
        /// </summary>
        private static void WireUpDetailPage(FlyoutPage flyoutPage, FlyoutPageViewModel flyoutPageViewModel, Page detailPage)
        {
            var detailPageViewModel = (DetailPageViewModel)detailPage.BindingContext;

            (flyoutPage as IModeledBasePage)?.SetViewModel(flyoutPageViewModel);

            // The page and the view model are both switched to the new detail, so later calls to
            // ContextOfType and RaiseOnScreenResult see the new detail.
            flyoutPage.Detail = detailPage;
            flyoutPageViewModel.DetailViewModel = detailPageViewModel;
        }

        /// <summary>
        /// A flyout view model passes the result to its current detail view model only. Any target
        /// that doesn't implement IAcceptsResult for this exact TResult is skipped silently.
        /// </summary>
        private static void RaiseOnScreenResult<TResult>(object bindingContext, TResult result)
        {
            if (bindingContext is FlyoutPageViewModel flyoutPageViewModel)
            {
                (flyoutPageViewModel.DetailViewModel as IAcceptsResult<TResult>)?.OnScreenResult(result);
            }
            else
            {
                (bindingContext as IAcceptsResult<TResult>)?.OnScreenResult(result);
            }
        }

        /// <summary>
        /// Matches only the exact runtime type, not a base type. A flyout page also matches when
        /// its current detail view model has that type.
        /// </summary>
        private static bool ContextOfType(object bindingContext, Type viewModelType)
        {
            if (bindingContext.GetType() == viewModelType)
            {
                return true;
            }

            return bindingContext is FlyoutPageViewModel flyoutPageViewModel
                ? flyoutPageViewModel.DetailViewModel.GetType() == viewModelType
                : false;
        }

        /// <summary>
        /// True exactly when the stack holds at least two pages.
        /// </summary>
        private bool IsValidNavigationStackIndex()
        {
            int index = _innerNavigation.NavigationStack.Count - BeforeTopPageStackIndexOffset;

            return index >= 0 && index < _innerNavigation.NavigationStack.Count;
        }

        private void CheckNotInitialized()
        {
            if (_dependencyContainer != null || _innerNavigation != null)
            {
                throw new InvalidOperationException(ExceptionResources.NavigationServiceAlreadyInitialized);
            }
        }

        /// <summary>
        /// Here Prepare is called through INavigateToViewModel&lt;TNavigationData&gt; typed by the
        /// compile-time data type, not by the reflection lookup that pushes use.
        /// </summary>
        private void SetupRootPage<TNavigationData>(Type viewModelType, TNavigationData navigationData)
        {
            var initialPage = _dependencyContainer.ResolvePageForViewModel(viewModelType);

            if (initialPage is null)
            {
                throw new Exception(ExceptionResources.ViewPageNotRegisteredInContainer);
            }

            var viewModel = _dependencyContainer.Resolve(viewModelType);

            (viewModel as INavigateToViewModel<TNavigationData>)?.Prepare(navigationData);

            // The binding context is set before InitializePage, so the initialization steps can
            // already see the view model.
            initialPage.BindingContext = viewModel;

            if (initialPage is IPageInitializable initializable)
            {
                InitializePage(initializable);
            }

            InitializeNavigationPage(initialPage);

            TrackScreen(viewModelType);
        }

        private void InitializeNavigationPage(Page initialPage)
        {
            var navigationPage = initialPage != null
                ? new NavigationPage(initialPage)
                : new NavigationPage();

            // Replaces the application's current main page, so whatever was shown before is
            // dropped.
            Application.Current.MainPage = navigationPage;

            // All later navigation goes through this proxy rather than directly through
            // navigationPage.Navigation.
            _innerNavigation = new UINavigationProxy(navigationPage.Navigation);
        }

        private async Task PushInternalAsync<TNavigationData>(TNavigationData navigationData, Type viewModelType)
        {
            var page = CreatePage(viewModelType);

            await PushPageInternalAsync(page, navigationData).ConfigureAwait(false);
        }

        private async Task PushByAttributeInternalAsync<TAttribute, TNavigationData>(TNavigationData navigationData)
            where TAttribute : NavigationAttribute
        {
            // A navigator registered for the attribute takes over the whole navigation, and
            // navigationData is not passed to it.
            var navigator = _navigatorContainer.ResolveByAttribute<TAttribute>();

            if (!(navigator is null))
            {
                await navigator.ExecuteAsync(this).ConfigureAwait(false);
            }
            else
            {
                // With no navigator, the view model is resolved by the attribute and its page is
                // pushed as usual.
                var page = CreatePage<TAttribute>();

                await PushPageInternalAsync(page, navigationData).ConfigureAwait(false);
            }
        }

        private Page CreatePage(Type viewModelType)
        {
            var viewModel = _dependencyContainer.Resolve(viewModelType);

            return CreatePage(viewModel);
        }

        private Page CreatePage<TAttribute>()
            where TAttribute : Attribute
        {
            var viewModel = _dependencyContainer.ResolveByAttribute<TAttribute>();

            return CreatePage(viewModel);
        }

        private Page CreatePage(object viewModel)
        {
            // Throws if the container returns something that isn't a Page, and throws a
            // NullReferenceException if it returns null.
            var page = (Page)_dependencyContainer.ResolvePageForViewModel(viewModel.GetType());

            page.BindingContext = viewModel;

            if (page is IPageInitializable initializable)
            {
                InitializePage(initializable);
            }

            return page;
        }

        /// <summary>
        /// Shows a detail page inside a flyout page: it reuses the topmost flyout already in the
        /// stack, or builds and pushes a new one.
        /// </summary>
        private async Task SetUpFlyoutPageAsync(Page detailPage)
        {
            bool containsFlyoutPage = _innerNavigation.NavigationStack.Any(page => page is FlyoutPage);

            if (containsFlyoutPage)
            {
                // Obtain an instance of the flyout page for further manipulations.
                var flyoutPage = _innerNavigation.NavigationStack
                     .OfType<FlyoutPage>()
                     .LastOrDefault();

                // The flyout view model is read back from the page; for flyouts built by
                // WrapDetailInMasterPage it gets there only through IModeledBasePage.SetViewModel.
                var flyoutPageViewModel = (FlyoutPageViewModel)flyoutPage.BindingContext;

                // Check if the Detail page is not the same as provided detailPage.
                if (flyoutPage.Detail.GetType() != detailPage.GetType())
                {
                    // Detail pages are compared by page type, so a page of the same type keeps the
                    // existing page and view model; the newly created page, and whatever data was
                    // prepared into it, goes unused.
                    WireUpDetailPage(flyoutPage, flyoutPageViewModel, detailPage);
                }
                else
                {
                    // Same detail already shown: the flyout menu is just closed.
                    flyoutPage.IsPresented = false;
                }

                // Remove excessive pages.
                var pagesToRemove = _innerNavigation.NavigationStack
                    .Reverse()
                    .TakeWhile(page => !(page is FlyoutPage))
                    .ToList();

                // For [Root, Flyout, A, B, C], pagesToRemove is [C, B, A]; B and A are removed
                // without animation, and C is popped below, leaving the flyout on top.
                if (pagesToRemove.Count > 1)
                {
                    pagesToRemove
                        .Skip(1)
                        .ForEach(page => _innerNavigation.RemovePage(page));
                }

                // Pop out the last one with animation.
                if (pagesToRemove.Count > 0)
                {
                    // The animation setting comes from the top page's view model type; it is
                    // animated unless its NavigationAttribute says otherwise.
                    bool isLastPageAnimated = pagesToRemove[0]?.BindingContext?.GetType()
                        .GetCustomAttribute<NavigationAttribute>()?.IsAnimated ?? true;

                    await _innerNavigation.PopAsync(isLastPageAnimated).ConfigureAwait(false);
                }
            }
            else
            {
                var flyoutPage = WrapDetailInMasterPage(detailPage, detailPage.BindingContext.GetType());

                // The new flyout is pushed animated, whatever the detail's NavigationAttribute
                // says.
                await _innerNavigation.PushAsync(flyoutPage, animated: true).ConfigureAwait(false);
            }
        }

        private async Task PushPageInternalAsync<TNavigationData>(Page page, TNavigationData navigationData)
        {
            var lastPage = _innerNavigation.NavigationStack.LastOrDefault();

            // The toast of the page being left is hidden; lastPage is null only when the stack is
            // empty.
            _toastsService.HideToast(lastPage);

            if (lastPage != null)
            {
                // The outgoing view model is notified and awaited before the new page is prepared
                // or shown.
                await RaiseOnNavigateFromAsync(lastPage.BindingContext).ConfigureAwait(false);
            }

            var pageForNavigation = GetPageForNavigation(page, navigationData);

            var viewModelType = page.BindingContext.GetType();

            // Detail view models go into the flyout rather than the stack, and the remembered side
            // menu selection is cleared.
            if (viewModelType.HasCustomAttribute<DetailAttribute>())
            {
                await SetUpFlyoutPageAsync(page).ConfigureAwait(false);
                _sideMenuNavigationStateStorage.SelectedDetailViewModelType = null;
            }
            else
            {
                var isPageAnimated
                    = viewModelType.GetCustomAttribute<NavigationAttribute>()?.IsAnimated ?? true;

                await _innerNavigation.PushAsync(pageForNavigation, isPageAnimated).ConfigureAwait(false);

                // When leaving a flyout page by a push, the type of the detail view model it
                // showed is remembered for the side menu.
                if (lastPage is FlyoutPage flyoutPage && flyoutPage.Detail is Page detail && detail?.BindingContext != null)
                {
                    _sideMenuNavigationStateStorage.SelectedDetailViewModelType = detail.BindingContext.GetType();
                }
            }

            TrackScreen(viewModelType);
        }

        private async Task NavigateBackAsyncInternal(bool animated)
        {
            // The popped page is returned by the proxy and its toast is hidden afterwards.
            var page = await _innerNavigation.PopAsync(animated).ConfigureAwait(false);

            _toastsService.HideToast(page);

            // The returned task is not awaited, so this method can finish before the popped view
            // model's handler completes.
            RaiseOnNavigateFromAsync(page.BindingContext);

            // We need to manually switch back the side menu item since Xamarin Forms doesn't do the same.
            if (_innerNavigation.NavigationStack.LastOrDefault() is FlyoutPage)
            {
                _sideMenuNavigationStateStorage.SelectedDetailViewModelType = null;
            }
        }

        private Page RestorePage(IPagesStateStorage stateStorage, PageRestoreInfo restoreInfo)
        {
            // Creates the page and its view model the same way a push does, then lets the storage
            // restore its saved state.
            Page page = CreatePage(restoreInfo.ViewModelType);

            stateStorage.RestorePageState(page, restoreInfo);

            // Navigation data is read from the saved state's "Data" property and passed to
            // Prepare, as it would be on a push; a null State gives null data.
            var data = restoreInfo.State?.GetProperty("Data");

            var pageForNavigation = GetPageForNavigation(page, data);

            var viewModelType = page.BindingContext.GetType();

            // Detail view models come back wrapped in a newly built flyout page, like the first
            // navigation to a detail.
            if (viewModelType.HasCustomAttribute<DetailAttribute>())
            {
                return WrapDetailInMasterPage(page, viewModelType);
            }

            return pageForNavigation;
        }

        private FlyoutPage WrapDetailInMasterPage(Page detailPage, Type detailViewModelType)
        {
            // The detail type must carry DetailAttribute, which names the view model type of the
            // flyout's side menu page.
            var detailAttribute = detailViewModelType.GetCustomAttribute<DetailAttribute>();
            var masterViewModelType = detailAttribute.MasterViewModelType;

            var masterPage = ResolveMasterPage(masterViewModelType);

            // The menu page must implement IPageInitializable, or the cast throws.
            InitializePage((IPageInitializable)masterPage);

            // The flyout view model is resolved by FlyoutAttribute, and its page is then resolved
            // from that view model's runtime type.
            var flyoutPageViewModel = (FlyoutPageViewModel)_dependencyContainer.ResolveByAttribute<FlyoutAttribute>();
            flyoutPageViewModel.MasterViewModel = (MasterPageViewModel)masterPage.BindingContext;
            var flyoutPage = (FlyoutPage)_dependencyContainer.ResolvePageForViewModel(flyoutPageViewModel.GetType());

            // The menu page is set first; WireUpDetailPage then supplies the detail and passes the
            // flyout view model to the page.
            flyoutPage.Flyout = masterPage;

            WireUpDetailPage(flyoutPage, flyoutPageViewModel, detailPage);

            return flyoutPage;
        }

        private Page ResolveMasterPage(Type masterViewModelType)
        {
            var masterPage = _dependencyContainer.ResolvePageForViewModel(masterViewModelType);
            // The menu view model is resolved by the given type and must derive from
            // MasterPageViewModel, or the cast throws.
            var masterViewModel = (MasterPageViewModel)_dependencyContainer.Resolve(masterViewModelType);

            masterPage.BindingContext = masterViewModel;

            return masterPage;
        }

        /// <summary>
        /// Implements INavigation by passing calls on to the wrapped navigation. Stack reads go
        /// straight through, and every change is sent through DeviceExtensions.InvokeOnMainThread.
        /// </summary>
        private class UINavigationProxy : INavigation
        {
            private readonly INavigation _navigation;

            public UINavigationProxy(INavigation navigation)
            {
                _navigation = navigation;
            }

            public IReadOnlyList<Page> ModalStack => _navigation.ModalStack;

            public IReadOnlyList<Page> NavigationStack => _navigation.NavigationStack;

            public void InsertPageBefore(Page page, Page before)
            {
                DeviceExtensions.InvokeOnMainThread(() => _navigation.InsertPageBefore(page, before));
            }

            public async Task<Page> PopAsync()
            {
                // The task returned from the main thread is awaited, so the popped page is handed
                // back to the caller.
                var result = await DeviceExtensions.InvokeOnMainThread(_navigation.PopAsync).ConfigureAwait(false);

                return result;
            }

            public async Task<Page> PopAsync(bool animated)
            {
                var result = await DeviceExtensions.InvokeOnMainThread(() => _navigation.PopAsync(animated)).ConfigureAwait(false);

                return result;
            }

            public async Task<Page> PopModalAsync()
            {
                var result = await DeviceExtensions.InvokeOnMainThread(_navigation.PopModalAsync).ConfigureAwait(false);

                return result;
            }

            public async Task<Page> PopModalAsync(bool animated)
            {
                var result = await DeviceExtensions.InvokeOnMainThread(() => _navigation.PopModalAsync(animated)).ConfigureAwait(false);

                return result;
            }

            public async Task PopToRootAsync()
            {
                await DeviceExtensions.InvokeOnMainThread(_navigation.PopToRootAsync).ConfigureAwait(false);
            }

            public async Task PopToRootAsync(bool animated)
            {
                await DeviceExtensions.InvokeOnMainThread(() => _navigation.PopToRootAsync(animated)).ConfigureAwait(false);
            }

            public async Task PushAsync(Page page)
            {
                await DeviceExtensions.InvokeOnMainThread(() => _navigation.PushAsync(page)).ConfigureAwait(false);
            }

            public async Task PushAsync(Page page, bool animated)
            {
                await DeviceExtensions.InvokeOnMainThread(() => _navigation.PushAsync(page, animated)).ConfigureAwait(false);
            }

            public async Task PushModalAsync(Page page)
            {
                await DeviceExtensions.InvokeOnMainThread(() => _navigation.PushModalAsync(page)).ConfigureAwait(false);
            }

            public async Task PushModalAsync(Page page, bool animated)
            {
                await DeviceExtensions.InvokeOnMainThread(() => _navigation.PushModalAsync(page, animated)).ConfigureAwait(false);
            }

            /// <summary>
            /// RemovePenultimateAsync, RemoveAll, PopUntilAsync and SetUpFlyoutPageAsync all remove
            /// pages through this method.
            /// </summary>
            public void RemovePage(Page page)
            {
                DeviceExtensions.InvokeOnMainThread(() => _navigation.RemovePage(page));
            }
        }
    }
}
