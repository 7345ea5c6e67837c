/*
 * Supplies a Type-to-Type dictionary of view model and page bindings.
 */
using System;
using System.Collections.Generic;

namespace Common.Infrastructure.Interfaces
{
    public interface IViewModelPageBindingsProvider
    {
        Dictionary<Type, Type> GetBindingsDictionary();
    }
}
