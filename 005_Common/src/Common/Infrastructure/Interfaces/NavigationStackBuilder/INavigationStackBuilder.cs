/*
 * Initialize takes the stack registrations; BuildStack asynchronously builds a navigation stack
 * for a view model type from string-keyed init data.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Common.Infrastructure.Interfaces.NavigationStackBuilder
{
    public interface INavigationStackBuilder
    {
        void Initialize(INavigationStackRegistrations navigationStackInfoRegistrations);

        Task BuildStack(Type viewModelType, Dictionary<string, object> initData);
    }
}
