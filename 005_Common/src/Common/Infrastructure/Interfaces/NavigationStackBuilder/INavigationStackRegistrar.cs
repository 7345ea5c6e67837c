/*
 * Maps a view model type to a BaseNavigationStackInfo type, or registers one such type as the
 * default.
 */
using System;
using Common.Infrastructure.NavigationStackBuilder;

namespace Common.Infrastructure.Interfaces.NavigationStackBuilder
{
    public interface INavigationStackRegistrar
    {
        void RegisterNavigatioStackInfoForType<T>(Type viewModelType) where T : BaseNavigationStackInfo;

        void RegisterDefaultNavigationStackInfo<T>() where T : BaseNavigationStackInfo;
    }
}
