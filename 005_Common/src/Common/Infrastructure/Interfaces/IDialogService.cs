/*
 * Async dialogs: a one-button alert, a two-button alert that answers with a bool, and an action
 * sheet that answers with text.
 */
using System.Threading.Tasks;

namespace Common.Infrastructure.Interfaces
{
    public interface IDialogService
    {
        Task DisplayAlert(string warningTitle, string message, string okButton);

        Task<bool> DisplayAlert(string warningTitle, string message, string yesButton, string noButton);

        Task<string> DisplayActionSheet(string title, string cancel, string destruction, params string[] buttons);
    }
}
