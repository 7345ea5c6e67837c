// Stand-in for Microsoft.AppCenter (Analytics, Crashes): what the app tracks is handed to the stand-in device,
// which the text host prints as a line; nothing is sent.
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms.Internals;

namespace Microsoft.AppCenter
{
    public static class AppCenter
    {
        public static void Start(string appSecret, params Type[] services)
        {
        }

        public static void SetUserId(string userId) => StandInDevice.Report("app center user " + userId);
    }
}

namespace Microsoft.AppCenter.Analytics
{
    public static class Analytics
    {
        public static void TrackEvent(string name, IDictionary<string, string> properties = null) =>
            StandInDevice.Report($"app center event {name} {{{string.Join(", ", (properties ?? new Dictionary<string, string>()).Select(property => property.Key + "=" + property.Value))}}}");
    }
}

namespace Microsoft.AppCenter.Crashes
{
    public class ErrorAttachmentLog
    {
    }

    public static class Crashes
    {
        public static void TrackError(Exception exception, IDictionary<string, string> properties = null, params ErrorAttachmentLog[] attachments) =>
            StandInDevice.Report($"app center error {exception.GetType().Name}: {exception.Message}");
    }
}
