using System;
using Android.App;
using Android.Content;
using Android.Runtime;
using Common.Droid;
using Xamarin.Forms.Internals;

namespace RealTime.Droid
{
    /// <summary>
    /// Plays Android's part: it creates the application and the launch activity with its intent and takes them
    /// through their lifecycle, while the text host shows the screen and takes the user's commands.
    /// Arguments: <c>--url URL</c> launches with a deep link; <c>--extra KEY=VALUE</c> (repeated) with the data
    /// of a tapped push notification.
    /// </summary>
    public static class Program
    {
        public static void Main(string[] args)
        {
            var instrumentation = new Instrumentation();
            MainActivity activity = null;

            TextHost.Run(Console.In, Console.Out,
                start: () =>
                {
                    var application = new MainApplication(IntPtr.Zero, JniHandleOwnership.DoNotTransfer);
                    instrumentation.CallApplicationOnCreate(application);
                    activity = new MainActivity { Intent = LaunchIntent(args) };
                    instrumentation.CallActivityOnCreate(activity, null);
                    instrumentation.CallActivityOnStart(activity);
                    instrumentation.CallActivityOnResume(activity);
                },
                sleep: () => instrumentation.CallActivityOnPause(activity),
                resume: () => instrumentation.CallActivityOnResume(activity));
        }

        private static Intent LaunchIntent(string[] args)
        {
            var intent = new Intent("android.intent.action.MAIN");
            for (var i = 0; i + 1 < args.Length; i += 2)
            {
                if (args[i] == "--url")
                {
                    intent = new Intent(Intent.ActionView, Android.Net.Uri.Parse(args[i + 1]));
                }
                else if (args[i] == "--extra" && args[i + 1].IndexOf('=') > 0)
                {
                    var pair = args[i + 1].Split('=', 2);
                    intent.PutExtra(pair[0], pair[1]);
                }
            }

            return intent;
        }
    }
}
