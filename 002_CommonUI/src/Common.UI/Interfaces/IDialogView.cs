/*
 * A dialog's content, told when it appears and disappears and handed the action that closes it.
 */
using System;

namespace Common.UI.Interfaces
{
    public interface IDialogView
    {
        void OnAppearing();

        void OnDisappearing();

        void SetCloseDialogAction(Action closeAction);
    }
}
