using System;
using Android.App;
using Android.Runtime;
using Plugin.CurrentActivity;

namespace Common.Droid
{
    /// <summary>
    /// The application of an Android head: it tracks the current activity, which the platform services start
    /// other activities from.
    /// </summary>
    public class MainApplication : Application
    {
        public MainApplication(IntPtr handle, JniHandleOwnership transfer)
            : base(handle, transfer)
        {
        }

        public static Activity GetCurrentActivity() => CrossCurrentActivity.Current.Activity;

        public override void OnCreate()
        {
            base.OnCreate();
            CrossCurrentActivity.Current.Init(this);
        }
    }
}
