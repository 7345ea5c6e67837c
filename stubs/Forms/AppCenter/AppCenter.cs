// Stand-in for Microsoft.AppCenter (Analytics, Crashes): it records what the app tracks, sends nothing.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Microsoft.AppCenter
{
    public static class AppCenter
    {
        public static string UserId { get; private set; }
        public static bool Configured { get; private set; }

        public static void Start(string appSecret, params Type[] services) => Configured = true;

        public static void SetUserId(string userId) => UserId = userId;
    }
}

namespace Microsoft.AppCenter.Analytics
{
    public static class Analytics
    {
        static readonly List<(string Name, IDictionary<string, string> Properties)> Tracked = new List<(string, IDictionary<string, string>)>();

        /// <summary>The events tracked so far, oldest first.</summary>
        public static IReadOnlyList<(string Name, IDictionary<string, string> Properties)> TrackedEvents
        {
            get
            {
                lock (Tracked)
                    return Tracked.ToList();
            }
        }

        public static void TrackEvent(string name, IDictionary<string, string> properties = null)
        {
            lock (Tracked)
                Tracked.Add((name, properties));
        }
    }
}

namespace Microsoft.AppCenter.Crashes
{
    public class ErrorAttachmentLog
    {
        public string Text { get; private set; }
        public string FileName { get; private set; }

        public static ErrorAttachmentLog AttachmentWithText(string text, string fileName) => new ErrorAttachmentLog { Text = text, FileName = fileName };
    }

    public static class Crashes
    {
        static readonly List<Exception> Tracked = new List<Exception>();

        public static IReadOnlyList<Exception> TrackedErrors
        {
            get
            {
                lock (Tracked)
                    return Tracked.ToList();
            }
        }

        public static void TrackError(Exception exception, IDictionary<string, string> properties = null, params ErrorAttachmentLog[] attachments)
        {
            lock (Tracked)
                Tracked.Add(exception);
        }
    }
}
