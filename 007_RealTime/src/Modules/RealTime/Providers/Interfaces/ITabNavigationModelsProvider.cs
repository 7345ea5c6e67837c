/*
 * A contract that builds the tab view models for a page view model; the alias makes
 * BasePageViewModel the Common.ViewModels type.
 */
using System.Collections.Generic;
using Common.ViewModels;
using RealTime.ViewModels;
using BasePageViewModel = Common.ViewModels.BasePageViewModel;

namespace RealTime.Providers.Interfaces
{
    public interface ITabNavigationModelsProvider
    {
        IList<TabViewModel> GetTabs(BasePageViewModel viewModel);
    }
}
