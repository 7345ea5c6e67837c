// Stand-in for the device's own values, which the app reads through Android: each is a setting of the stand-in
// (an environment variable), so a run or a test can change it.
using System;

namespace Android.Runtime
{
    public static class StandInSettings
    {
        public static int SdkLevel => int.TryParse(Get("STANDIN_SDK_INT"), out var level) ? level : 33;

        public static string PackageVersion => Get("STANDIN_APP_VERSION") ?? "8.0.0 (800)";

        public static string AndroidId => Get("STANDIN_ANDROID_ID") ?? "5d0c1e8a3b7f4a2e";

        public static bool NotificationsEnabled => Get("STANDIN_NOTIFICATIONS") != "off";

        static string Get(string name)
        {
            var value = Environment.GetEnvironmentVariable(name);
            return string.IsNullOrEmpty(value) ? null : value;
        }
    }
}
