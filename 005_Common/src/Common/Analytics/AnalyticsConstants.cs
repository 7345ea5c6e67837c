/*
 * Analytics name strings, each equal to its constant's name.
 */
namespace Common.Analytics
{
    public static class AnalyticsConstants
    {
        public const string SelectLocation = "SelectLocation";

        public const string LoginWebView = "LoginWebView";
    }
}
