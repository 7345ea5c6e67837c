using System;
using System.Collections.Concurrent;
using System.Linq;
using System.IO;
using System.Threading;
using Android.App;
using Android.Content;
using Common.Infrastructure.AppState;
using Xamarin.Forms.Internals;

namespace RealTime.Tests.Server
{
    /// <summary>The app built in the test's process the way MainActivity builds it, for the API services it holds.</summary>
    public static class InProcessApp
    {
        /// <summary>
        /// Built once per test process, on the first Resolve, and shared by every test that uses
        /// it.
        /// </summary>
        private static readonly Lazy<global::RealTime.App> App = new(() =>
        {
            Environment.SetEnvironmentVariable("STANDIN_FILES_DIR", Directory.CreateTempSubdirectory().FullName);
            // Settings are cleared so the app sets up its own.
            BaseAppSettings.Instance = null;
            global::RealTime.App app = null;
            using var done = new ManualResetEventSlim();
            // Android runs lifecycle callbacks on the main thread. They are queued there in
            // Android's order: application create, then activity create, start and resume.
            MainThreadQueue.Post(() =>
            {
                var instrumentation = new Instrumentation();
                instrumentation.CallApplicationOnCreate(new global::Common.Droid.MainApplication(IntPtr.Zero, Android.Runtime.JniHandleOwnership.DoNotTransfer));
                var activity = new global::RealTime.Droid.MainActivity { Intent = new Intent("android.intent.action.MAIN") };
                instrumentation.CallActivityOnCreate(activity, null);
                instrumentation.CallActivityOnStart(activity);
                instrumentation.CallActivityOnResume(activity);
                app = (global::RealTime.App)Xamarin.Forms.Application.Current;
                done.Set();
            });
            // Returns only once the main thread has built the app and Application.Current is set.
            done.Wait();
            // Answers alerts off the main thread so a shown alert does not hold up the app. As a
            // background thread it does not keep the process alive.
            new Thread(AnswerAlerts) { IsBackground = true }.Start();
            return app;
        });

        /// <summary>The alerts that the app showed, each answered at once with its first button, as a user would.</summary>
        public static ConcurrentQueue<string> Alerts { get; } = new();

        private static void AnswerAlerts()
        {
            while (true)
            {
                foreach (var alert in Xamarin.Forms.Internals.Alerts.Pending)
                {
                    Alerts.Enqueue(alert.Title + ": " + alert.Message);
                    alert.Answer(alert.Answers.First());
                }

                Thread.Sleep(20);
            }
        }

        /// <summary>Runs an action on the app's main thread, as Android runs its callbacks, and waits for it.</summary>
        public static void OnMain(Action action)
        {
            using var finished = new ManualResetEventSlim();
            MainThreadQueue.Post(() =>
            {
                try
                {
                    action();
                }
                finally
                {
                    finished.Set();
                }
            });
            finished.Wait();
        }

        /// <summary>Waits, up to fifteen seconds, until the app has done what the condition says.</summary>
        public static void WaitFor(Func<bool> done)
        {
            // 300 attempts of 50 ms each make fifteen seconds. The final assert fails the test if
            // the condition still does not hold.
            for (var attempt = 0; attempt < 300 && !done(); attempt++)
            {
                Thread.Sleep(50);
            }

            Xunit.Assert.True(done());
        }

        public static T Resolve<T>()
        {
            // A test of common code may leave a BaseAppSettings of another type in place; it is
            // cleared before the app's container is used.
            if (!(BaseAppSettings.Instance is AppSettings))
            {
                BaseAppSettings.Instance = null;
            }

            return App.Value.Container.Resolve<T>();
        }
    }
}
