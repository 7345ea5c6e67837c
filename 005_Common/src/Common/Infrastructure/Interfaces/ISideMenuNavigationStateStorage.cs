/*
 * Remembers the view model type selected as the side menu detail.
 */
using System;

namespace Common.Infrastructure.Interfaces
{
    public interface ISideMenuNavigationStateStorage
    {
        Type SelectedDetailViewModelType { get; set; }
    }
}
