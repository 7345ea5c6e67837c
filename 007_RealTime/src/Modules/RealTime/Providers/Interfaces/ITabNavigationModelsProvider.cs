using System.Collections.Generic;
using Common.ViewModels;
using RealTime.ViewModels;

namespace RealTime.Providers.Interfaces
{
    public interface ITabNavigationModelsProvider
    {
        IList<TabViewModel> GetTabs(BasePageViewModel viewModel);
    }
}
