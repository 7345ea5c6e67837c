// Stand-in for Android.Views and Android.Views.InputMethods of Mono.Android: views hold what they are given;
// nothing is drawn.
using Android.Content;
using Android.OS;

namespace Android.Views
{
    public class View : Java.Lang.Object
    {
        public View(Context context)
        {
            Context = context;
        }

        public Context Context { get; }

        public IBinder WindowToken { get; }

        public bool IsFocused { get; private set; }

        public bool RequestFocus() => IsFocused = true;

        public void ClearFocus() => IsFocused = false;
    }

    public class Window : Java.Lang.Object
    {
        public SoftInput SoftInputMode { get; private set; }

        public View DecorView { get; } = new View(null);

        public void SetSoftInputMode(SoftInput mode) => SoftInputMode = mode;
    }

    [System.Flags]
    public enum SoftInput
    {
        StateHidden = 0x2,
        AdjustPan = 0x20
    }
}

namespace Android.Views.InputMethods
{
    public class InputMethodManager : Java.Lang.Object
    {
        public bool IsKeyboardShown { get; private set; }

        public bool ShowSoftInput(View view, ShowFlags flags) => IsKeyboardShown = true;

        public bool HideSoftInputFromWindow(IBinder windowToken, HideSoftInputFlags flags)
        {
            IsKeyboardShown = false;
            return true;
        }
    }

    public enum ShowFlags
    {
        Forced = 2
    }

    public enum HideSoftInputFlags
    {
        None = 0
    }
}
