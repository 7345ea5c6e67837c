/*
 * Hides the keyboard, and sets (write-only) whether focus shows it.
 */
namespace Common.Infrastructure.Interfaces
{
    public interface IKeyboardHelper
    {
        bool ShowKeyboardOnFocus { set; }

        void HideKeyboard();
    }
}
