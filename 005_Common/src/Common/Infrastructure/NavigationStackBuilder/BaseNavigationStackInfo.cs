/*
 * Base for describing a page stack: subclasses list view-model types in order and may build
 * per-page state, which is null by default.
 */
using System;
using System.Collections.Generic;

namespace Common.Infrastructure.NavigationStackBuilder
{
    public abstract class BaseNavigationStackInfo
    {
        public abstract IEnumerable<Type> ViewModels { get; }

        public virtual object BuildPageState(Type viewModelType, Dictionary<string, object> initData)
        {
            return null;
        }
    }
}
