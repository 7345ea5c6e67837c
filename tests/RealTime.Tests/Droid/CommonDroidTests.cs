/*
 * Tests Android-side services: device info read from the package version string, the intent
 * handler that forwards view intents to a URL handler, and the notification service's push token
 * across app updates. Before each test the constructor points STANDIN_FILES_DIR at a new temporary
 * folder and creates the MainApplication. Dispose clears the SDK and version variables so the next
 * test does not inherit them. Each test sets those variables after constructing its service, and
 * the results follow later changes, as the SDK switch from 29 to 30 shows.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using Android.Content;
using Common.Droid.ActivityLifecycle;
using Common.Droid.DependencyService;
using Common.Infrastructure.Interfaces;
using Xunit;

namespace RealTime.Tests.Droid
{
    public class CommonDroidTests : IDisposable
    {
        /// <summary>
        /// Keeps the last URL passed to Open, so a test can see whether IntentHandler forwarded
        /// anything; it stays null until then.
        /// </summary>
        private sealed class UrlHandler : INavigationUrlHandler
        {
            public string Opened { get; private set; }

            public void Open(string url) => Opened = url;
        }

        public CommonDroidTests()
        {
            Environment.SetEnvironmentVariable("STANDIN_FILES_DIR", Directory.CreateTempSubdirectory().FullName);
            _ = new global::Common.Droid.MainApplication(IntPtr.Zero, Android.Runtime.JniHandleOwnership.DoNotTransfer);
        }

        public void Dispose()
        {
            Environment.SetEnvironmentVariable("STANDIN_SDK_INT", null);
            Environment.SetEnvironmentVariable("STANDIN_APP_VERSION", null);
        }

        [Fact]
        public void DeviceInfo_ReadsTheVersionAndBuildOfThePackage_AndCallsAndroid11AndLaterActual()
        {
            var deviceInfo = new DeviceInfo();
            Environment.SetEnvironmentVariable("STANDIN_APP_VERSION", "8.1.2 (8120)");
            Environment.SetEnvironmentVariable("STANDIN_SDK_INT", "29");

            // "8.1.2 (8120)" gives the version as the part before the parenthesis and the build
            // number as the part inside it.
            Assert.Equal("8.1.2", deviceInfo.GetApplicationVersion());
            Assert.Equal("8120", deviceInfo.GetBuildNumber());
            // SDK 29 is below Android 11, so the OS counts as not current; the same instance
            // reports true once SDK_INT reads 30.
            Assert.False(deviceInfo.IsActualOsVersion);
            Environment.SetEnvironmentVariable("STANDIN_SDK_INT", "30");
            Assert.True(deviceInfo.IsActualOsVersion);
        }

        [Fact]
        public void IntentHandler_OpensTheUrlOfAViewIntent_AndIgnoresOtherIntents()
        {
            var urlHandler = new UrlHandler();
            var intentHandler = new IntentHandler(urlHandler);

            // A null intent and a MAIN intent with an unrelated extra must both leave Opened null.
            intentHandler.Handle(null);
            intentHandler.Handle(new Intent("android.intent.action.MAIN").PutExtra("other", "value"));
            Assert.Null(urlHandler.Opened);

            // The VIEW intent's data URI reaches the handler unchanged as a string.
            intentHandler.Handle(new Intent(Intent.ActionView, Android.Net.Uri.Parse("ctimpact://impact?serverUrl=x")));
            Assert.Equal("ctimpact://impact?serverUrl=x", urlHandler.Opened);
        }

        [Fact]
        public void NotificationService_KeepsTheTokenWhileTheAppVersionStays_AndTakesANewOneAfterAnUpdate()
        {
            var service = new NotificationService();
            Environment.SetEnvironmentVariable("STANDIN_SDK_INT", "30");
            Environment.SetEnvironmentVariable("STANDIN_APP_VERSION", "8.0.0 (800)");

            // The first two reads run under one app version and must give the same token; the
            // third runs after the version changes and waits for a token other than the first.
            var first = WaitForToken(service, previous: null);
            var same = WaitForToken(service, previous: null);
            Environment.SetEnvironmentVariable("STANDIN_APP_VERSION", "8.1.0 (810)");
            var afterUpdate = WaitForToken(service, previous: first);

            Assert.Equal(first, same);
            Assert.NotEqual(first, afterUpdate);
        }

        /// <summary>
        /// Calls Initialize, then polls FCMToken every 20 ms for up to 10 seconds until it is
        /// non-empty and differs from previous. It returns the value read a further 500 ms later,
        /// not the one that met the condition, and throws TimeoutException if no such token
        /// appears.
        /// </summary>
        private static string WaitForToken(NotificationService service, string previous)
        {
            service.Initialize();
            var watch = Stopwatch.StartNew();
            while (watch.Elapsed < TimeSpan.FromSeconds(10))
            {
                var token = service.FCMToken;
                if (!string.IsNullOrEmpty(token) && token != previous)
                {
                    Thread.Sleep(500);
                    return service.FCMToken;
                }

                Thread.Sleep(20);
            }

            throw new TimeoutException("No token was stored.");
        }
    }
}
