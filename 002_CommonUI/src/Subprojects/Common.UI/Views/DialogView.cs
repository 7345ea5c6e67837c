/*
 * Ties a dialog's bindings to its appearing and disappearing, and lets the host inject the action
 * that closes it.
 */
using System;
using Common.UI.Interfaces;
using Common.UI.ViewModels;

namespace Common.UI.Views
{
    public abstract class DialogView<TViewModel> : ModeledBaseView<TViewModel>, IDialogView
        where TViewModel : DialogViewModel
    {
        public virtual void OnAppearing()
        {
            AddBindings();
        }

        public virtual void OnDisappearing()
        {
            RemoveBindings();
        }

        public virtual void SetCloseDialogAction(Action closeAction)
        {
            // When there is no view model yet, the close action is dropped, so call this after
            // BindingContext is set.
            if (ViewModel != null)
            {
                ViewModel.CloseDialogCommand = new Common.Infrastructure.ThreadSafeCommand(closeAction, 300, false);
            }
        }
    }
}
