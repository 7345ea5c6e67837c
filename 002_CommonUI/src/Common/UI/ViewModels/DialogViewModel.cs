/*
 * Base dialog view model that publishes a close command with change notification, and has an empty
 * PopulateData hook for subclasses to fill the dialog's data.
 */
using Common.Infrastructure;
using Common.ViewModels;

namespace Common.UI.ViewModels
{
    public class DialogViewModel : BaseViewModel
    {
        ThreadSafeCommand _closeDialogCommand;
        public ThreadSafeCommand CloseDialogCommand
        {
            get => _closeDialogCommand;
            set
            {
                _closeDialogCommand = value;
                // Raised on every assignment, even when the same command is set again, so a
                // binding picks up a command that is replaced after the dialog is shown.
                OnPropertyChanged(nameof(CloseDialogCommand));
            }
        }

        public virtual void PopulateData()
        {
        }
    }
}
