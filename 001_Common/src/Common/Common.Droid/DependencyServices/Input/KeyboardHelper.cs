/*
 * Controls the soft keyboard of the current activity: the setter changes the window's soft input
 * mode, and HideKeyboard dismisses the keyboard and clears focus.
 */
using Android.Content;
using Android.Runtime;
using Android.Views;
using Android.Views.InputMethods;

using Common.Infrastructure.Interfaces;

using Plugin.CurrentActivity;

namespace Common.Droid.DependencyService
{
    /// <inheritdoc />
    public class KeyboardHelper : IKeyboardHelper
    {
        public bool ShowKeyboardOnFocus
        {
            set
            {
                var activity = CrossCurrentActivity.Current.Activity;

                // True pans the window so the focused field stays visible; false keeps the
                // keyboard hidden when the window gets focus.
                activity.Window.SetSoftInputMode(value ? SoftInput.AdjustPan : SoftInput.StateHidden);
            }
        }

        /// <inheritdoc />
        public void HideKeyboard()
        {
            var activity = CrossCurrentActivity.Current?.Activity;
            var inputMethodManager = activity?.GetSystemService(Context.InputMethodService) as InputMethodManager;

            if (inputMethodManager != null)
            {
                activity.RunOnUiThread(() =>
                {
                    // When nothing is focused, the decor view's window token still lets the
                    // keyboard be dismissed.
                    var innerView = activity.CurrentFocus ?? activity.Window.DecorView;

                    inputMethodManager.HideSoftInputFromWindow(innerView.WindowToken, HideSoftInputFlags.None);
                    
                    innerView.ClearFocus();
                });
            }
        }
    }
}
