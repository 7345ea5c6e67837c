/*
 * Stores and returns a state object for each view model, and parses a JSON state for a given view
 * model type.
 */
using System;
using Common.ViewModels;

namespace Common.UI.Infrastructure.PageRestore.Interfaces
{
    public interface IPageStateManager
    {
        void SetState(BaseViewModel viewModel, object state);

        object GetState(BaseViewModel viewModel);

        object ParseJsonState(object state, Type viewModelType);
    }
}
