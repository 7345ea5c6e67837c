using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Gms.Wearable;
using Android.Runtime;
using AndroidX.Core.App;
using Common.Droid;
using RealTime.Wearable;
using Xamarin.Forms.Internals;

namespace RealTime.Droid
{
    /// <summary>
    /// Plays Android's part: it creates the application and the launch activity with its intent and takes them
    /// through their lifecycle, while the text host shows the screen and takes the user's commands.
    /// Arguments: <c>--url URL</c> launches with a deep link; <c>--extra KEY=VALUE</c> (repeated) with the data
    /// of a tapped push notification.
    /// What else the device does is a command of its own: <c>watch PATH [DATA]</c> (the paired watch sends a
    /// request), <c>alarm</c> (the next alarm goes off) and <c>notification N</c> (the posted notification N is
    /// tapped: Android starts the activity of its content intent).
    /// </summary>
    public static class Program
    {
        private static readonly Instrumentation Instrumentation = new Instrumentation();

        public static void Main(string[] args)
        {
            MainActivity activity = null;

            TextHost.Run(Console.In, Console.Out,
                start: () =>
                {
                    var application = new MainApplication(IntPtr.Zero, JniHandleOwnership.DoNotTransfer);
                    Instrumentation.CallApplicationOnCreate(application);
                    activity = Start<MainActivity>(LaunchIntent(args));
                },
                sleep: () => Instrumentation.CallActivityOnPause(activity),
                resume: () => Instrumentation.CallActivityOnResume(activity),
                deviceCommands: new Dictionary<string, Func<string, string>>
                {
                    ["watch"] = Watch,
                    ["alarm"] = argument => AlarmManager.GoOffNext() ? null : "no alarm is set",
                    ["notification"] = Notification
                });
        }

        private static T Start<T>(Intent intent) where T : Activity
        {
            var activity = (T)Activator.CreateInstance(intent.Component ?? typeof(T));
            activity.Intent = intent;
            Instrumentation.CallActivityOnCreate(activity, null);
            Instrumentation.CallActivityOnStart(activity);
            Instrumentation.CallActivityOnResume(activity);
            return activity;
        }

        private static string Watch(string argument)
        {
            var request = argument.Split(' ', 2, StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries);
            if (request.Length == 0 || !typeof(MessageKeys).GetFields().Any(key => Equals(key.GetValue(null), request[0])))
            {
                return "watch PATH [DATA], PATH one of " + string.Join(", ", typeof(MessageKeys).GetFields().Select(key => key.GetValue(null)));
            }

            StandInWatch.Send(request[0], request.Length > 1 ? request[1] : null);
            return null;
        }

        private static string Notification(string argument)
        {
            var posted = NotificationManagerCompat.Posted;
            if (!int.TryParse(argument, out var number) || number < 1 || number > posted.Count)
            {
                return $"no notification {argument}";
            }

            Start<Activity>(posted[number - 1].ContentIntent.Intent);
            return null;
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
