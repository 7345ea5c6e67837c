/*
 * Rebuilds the whole navigation stack for a requested view-model type. Initialize lets a
 * registrations object map view-model types to BaseNavigationStackInfo subclasses and requires a
 * default one. BuildStack clears navigation, creates the matching stack info by reflection and
 * hands its view models to the page restore service as PageRestoreInfo entries. Any failure while
 * building falls back to the default stack with empty init data.
 */
using Common.Infrastructure.Extensions;
using Common.Infrastructure.Interfaces;
using Common.Infrastructure.PageRestore;
using Common.Infrastructure.PageRestore.Interfaces;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Common.Infrastructure.Interfaces.NavigationStackBuilder;
using Xamarin.Forms;

namespace Common.Infrastructure.NavigationStackBuilder
{
    public class DefaultNavigationStackBuilder : INavigationStackBuilder, INavigationStackRegistrar
    {
        private readonly IPageRestoreService _pageRestoreService;
        private readonly IPagesStateStorage _pagesStateStorage;
        private readonly INavigationService _navigationService;
        /// <summary>
        /// Maps a view-model type to the stack info type that rebuilds the stack ending at it;
        /// filled only through RegisterNavigatioStackInfoForType.
        /// </summary>
        private readonly Dictionary<Type, Type> _navigationStackInfoTypes = new Dictionary<Type, Type>();

        private Type _defaultNavigationStackInfoType;
        private bool _isInitialized;

        public DefaultNavigationStackBuilder(IPageRestoreService pageRestoreService, IPagesStateStorage pagesStateStorage, INavigationService navigationService)
        {
            _pageRestoreService = pageRestoreService;
            _pagesStateStorage = pagesStateStorage;
            _navigationService = navigationService;
        }

        public void Initialize(INavigationStackRegistrations navigationStackInfoRegistrations)
        {
            if (navigationStackInfoRegistrations == null)
            {
                throw new ArgumentNullException(nameof(navigationStackInfoRegistrations));
            }

            // The registrations object calls back into the Register methods here, so the map and
            // the default type are filled before the check below.
            navigationStackInfoRegistrations.Register(this);

            if (_defaultNavigationStackInfoType == null)
            {
                throw new InvalidOperationException(
                    "Provide a "
                    + nameof(BaseNavigationStackInfo)
                    + " instance for default cases. Call RegisterDefaultNavigationStackInfo in your implementation of "
                    + nameof(INavigationStackRegistrations));
            }

            _isInitialized = true;
        }

        public async Task BuildStack(Type viewModelType, Dictionary<string, object> initData)
        {
            if (initData == null)
            {
                throw new ArgumentNullException(nameof(initData));
            }
            if (!_isInitialized)
            {
                Device.BeginInvokeOnMainThread(() => throw new InvalidOperationException("Not initialized. Call Initialize first."));
            }

            _navigationService.RemoveAll(true);
            // Counted after RemoveAll, so this is true only when pages remain; in that case one
            // page is popped without animation once restoration is done.
            var needBackNavigation = _navigationService.NavigationStackCount > 0;
            try
            {
                if (_navigationStackInfoTypes.ContainsKey(viewModelType))
                {
                    var stackInfo = (BaseNavigationStackInfo)Activator.CreateInstance(_navigationStackInfoTypes[viewModelType]);
                    ExecuteRestoration(stackInfo, initData);
                }
                else
                {
                    RestoreDefaultStack();
                }
            }
            catch (Exception)
            {
                // Any exception lands here, including ArgumentNullException from a null
                // viewModelType or one thrown by a stack info; the default stack is not guarded,
                // so its failures propagate.
                RestoreDefaultStack();
            }

            if (needBackNavigation)
            {
                await _navigationService.PopAsync(false).ConfigureAwait(false);
            }
        }

        public void RegisterNavigatioStackInfoForType<T>(Type viewModelType) where T : BaseNavigationStackInfo
        {
            // Dictionary.Add throws on a second registration for the same view-model type.
            _navigationStackInfoTypes.Add(viewModelType, typeof(T));
        }

        public void RegisterDefaultNavigationStackInfo<T>() where T : BaseNavigationStackInfo
        {
            // A later call replaces the earlier default.
            _defaultNavigationStackInfoType = typeof(T);
        }

        private void RestoreDefaultStack()
        {
            var defaultStackInfo = (BaseNavigationStackInfo)Activator.CreateInstance(_defaultNavigationStackInfoType);
            ExecuteRestoration(defaultStackInfo, new Dictionary<string, object>());
        }

        private void ExecuteRestoration(BaseNavigationStackInfo stackInfo, Dictionary<string, object> initData)
        {
            if (stackInfo == null || !stackInfo.ViewModels.Any())
            {
                throw new ArgumentException($"{stackInfo} should contain at least 1 view-model.");
            }

            // Each view model gets its own state from BuildPageState with the same initData; the
            // default stack passes an empty dictionary.
            var restoreInfo = stackInfo.ViewModels.Select(type =>
            {
                var r = new PageRestoreInfo { ViewModelType = type };
                r.State = stackInfo.BuildPageState(type, initData);
                return r;
            }).ToList();

            // With an empty stack the last entry becomes the top page first. For view models A, B,
            // C, RestoreTopPage gets the full list, C is then removed, and RestoreNavigationStack
            // gets A, B. With pages present, RestoreNavigationStack gets A, B, C.
            if (_navigationService.NavigationStackCount == 0)
            {
                var pageRestoreInfo = restoreInfo.LastOrDefault();
                if (pageRestoreInfo != null)
                {
                    _pageRestoreService.RestoreTopPage(_pagesStateStorage, restoreInfo);
                    restoreInfo.Remove(pageRestoreInfo);
                }
            }

            _pageRestoreService.RestoreNavigationStack(_pagesStateStorage, restoreInfo);
        }
    }
}
