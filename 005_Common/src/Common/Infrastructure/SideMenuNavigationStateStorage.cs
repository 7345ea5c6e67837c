/*
 * Holds one settable Type, the selected detail view-model type, in memory.
 */
using System;
using Common.Infrastructure.Interfaces;

namespace Common.Infrastructure
{
    class SideMenuNavigationStateStorage : ISideMenuNavigationStateStorage
    {
        public Type SelectedDetailViewModelType { get; set; }
    }
}
