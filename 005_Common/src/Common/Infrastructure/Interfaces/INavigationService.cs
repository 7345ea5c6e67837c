/*
 * Contract for navigation by view model. Pages are pushed by view model type or by navigation
 * attribute, optionally with navigation data, and popped with an optional result.
 */
using System;
using System.Threading.Tasks;
using Common.Attributes;
using Common.ViewModels;

namespace Common.Infrastructure.Interfaces
{
    public interface INavigationService
    {
        int NavigationStackCount { get; }

        void Initialize(IDependencyContainer dependencyContainer);

        /// <summary>
        /// TNavigationData must be a class here. The same holds for every other data or result
        /// overload except PopAsync and PopUntilAsync with TResult, which are unconstrained.
        /// </summary>
        void Initialize<TViewModel, TNavigationData>(IDependencyContainer dependencyContainer, TNavigationData navigationData)
            where TViewModel : BasePageViewModel
            where TNavigationData : class;

        Task PushAsync<TViewModel>() where TViewModel : BasePageViewModel;

        Task PushAsync(Type viewModelType);

        Task PushAsync<TViewModel, TNavigationData>(TNavigationData navigationData)
            where TViewModel : BasePageViewModel
            where TNavigationData : class;

        Task PushByAttributeAsync<TAttribute>() where TAttribute : NavigationAttribute;

        Task PushByAttributeAsync<TAttribute, TNavigationData>(TNavigationData navigationData)
            where TAttribute : NavigationAttribute
            where TNavigationData : class;

        Task PopAsync(bool animated = true);

        Task PopAsync<TResult>(TResult result, bool animated = true);

        Task PopToRootAsync();

        Task PopUntilAsync<TViewModel>(bool animated = true);

        Task PopUntilAsync<TViewModel, TResult>(TResult result);

        Task RemovePenultimateAsync(int numberOfPages = 1);

        Task RemovePenultimateWithResultAsync<TResult>(TResult result, int numberOfPages = 1) where TResult : class;

        /// <summary>
        /// removeRootPage chooses whether the root page is removed too.
        /// </summary>
        void RemoveAll(bool removeRootPage);
    }
}
