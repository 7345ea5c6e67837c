/*
 * Base for detail-page view models that expose a list of navigation tabs. The tabs come from the
 * tab provider, which is given this view model. The list is fetched once in the constructor and
 * fetched again each time the page appears.
 */
using System.Collections.Generic;
using Common.Infrastructure.Interfaces;
using Common.UI.ViewModels.Master;
using RealTime.Providers.Interfaces;

namespace RealTime.ViewModels
{
    public abstract class BaseDetailPageViewModel : DetailPageViewModel
    {
        private IList<TabViewModel> _navigationTabs;

        protected BaseDetailPageViewModel(
            INavigationService navigationService,
            IDialogService dialogService,
            ITabNavigationModelsProvider tabNavigationModelsProvider)
            : base(navigationService, dialogService)
        {
            TabNavigationModelsProvider = tabNavigationModelsProvider;
            // The provider property is assigned on the line above, so it must be set before this
            // call.
            NavigationTabs = TabNavigationModelsProvider.GetTabs(this);
        }

        public IList<TabViewModel> NavigationTabs
        {
            get => _navigationTabs;
            set => SetProperty(ref _navigationTabs, value);
        }

        protected ITabNavigationModelsProvider TabNavigationModelsProvider { get; }

        public override void OnAppearing()
        {
            base.OnAppearing();

            // Replaces the whole list after the base appearing logic, so bindings see a fresh set
            // through SetProperty's change notification.
            NavigationTabs = TabNavigationModelsProvider.GetTabs(this);
        }
    }
}
