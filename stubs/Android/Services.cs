// Stand-in for the services around the app that can't be had here: Google Play's tasks, Firebase (what analytics
// records is handed to the stand-in device, which the text host prints; the messaging service issues a token of
// this device), AndroidX's notification manager and file provider, the Abbi SDK (it keeps the user and whether it
// runs) and Plugin.CurrentActivity.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;

namespace Android.Gms.Tasks
{
    public interface IOnCompleteListener
    {
        void OnComplete(Task task);
    }

    /// <summary>A finished task: its listeners are told on the main thread, after the caller goes on.</summary>
    public class Task : Java.Lang.Object
    {
        public Task(Java.Lang.Object result)
        {
            Result = result;
        }

        public bool IsSuccessful => true;

        public Java.Lang.Object Result { get; }

        public Task AddOnCompleteListener(IOnCompleteListener listener)
        {
            Xamarin.Forms.Device.BeginInvokeOnMainThread(() => listener.OnComplete(this));
            return this;
        }
    }
}

namespace AndroidX.Core.App
{
    public class NotificationManagerCompat : Java.Lang.Object
    {
        public static NotificationManagerCompat From(Context context) => new NotificationManagerCompat();

        public bool AreNotificationsEnabled() => StandInSettings.NotificationsEnabled;

        static readonly System.Collections.Generic.List<Android.App.Notification> PostedList = new System.Collections.Generic.List<Android.App.Notification>();

        /// <summary>The notifications posted so far, oldest first, with the intents that opening them starts.</summary>
        public static System.Collections.Generic.IReadOnlyList<Android.App.Notification> Posted
        {
            get
            {
                lock (PostedList)
                    return PostedList.ToArray();
            }
        }

        public void Notify(int id, Android.App.Notification notification)
        {
            int number;
            lock (PostedList)
            {
                PostedList.Add(notification);
                number = PostedList.Count;
            }

            Xamarin.Forms.Internals.StandInDevice.Report($"notification {number} {notification.Title}: {notification.Text}");
        }
    }
}

namespace AndroidX.Core.Content
{
    public static class FileProvider
    {
        public static Android.Net.Uri GetUriForFile(Context context, string authority, Java.IO.File file) =>
            Android.Net.Uri.Parse($"content://{authority}/{System.IO.Path.GetFileName(file.Path)}");
    }
}

namespace Android.App
{
    public class NotificationManager : Java.Lang.Object
    {
        public void CancelAll() => Xamarin.Forms.Internals.StandInDevice.Report("notifications cleared");
    }
}

namespace Firebase
{
    public class FirebaseApp : Java.Lang.Object
    {
        public static FirebaseApp InitializeApp(Context context) => new FirebaseApp();
    }
}

namespace Firebase.Analytics
{
    public class FirebaseAnalytics : Java.Lang.Object
    {
        static readonly FirebaseAnalytics Instance = new FirebaseAnalytics();

        public static FirebaseAnalytics GetInstance(Context context) => Instance;

        public void SetUserProperty(string name, string value) => Xamarin.Forms.Internals.StandInDevice.Report($"firebase user property {name}={value}");

        public void LogEvent(string name, Bundle parameters) =>
            Xamarin.Forms.Internals.StandInDevice.Report($"firebase event {name} {{{string.Join(", ", parameters.KeySet().Select(key => key + "=" + parameters.GetString(key)))}}}");

        public static class Param
        {
            public const string ScreenName = "screen_name";
        }

        public static class Event
        {
            public const string ScreenView = "screen_view";
        }
    }
}

namespace Firebase.Messaging
{
    /// <summary>
    /// Issues this device's token, kept in the device's files as Firebase keeps it; a deleted token is replaced by a
    /// new one, which differs from each before it, when asked again.
    /// </summary>
    public class FirebaseMessaging : Java.Lang.Object
    {
        public static FirebaseMessaging Instance { get; } = new FirebaseMessaging();

        public bool AutoInitEnabled { get; set; }

        // the number of tokens issued on the device, then the current token unless it was deleted
        static string TokenFile => Path.Combine(Xamarin.Essentials.FileSystem.AppDataDirectory, "fcm_token");

        public Android.Gms.Tasks.Task GetToken()
        {
            var state = File.Exists(TokenFile) ? File.ReadAllText(TokenFile).Split(' ') : new[] { "0" };
            if (state.Length < 2)
            {
                var issued = int.Parse(state[0], CultureInfo.InvariantCulture) + 1;
                state = new[] { issued.ToString(CultureInfo.InvariantCulture), $"fcm-{StandInSettings.AndroidId}-{issued}" };
                File.WriteAllText(TokenFile, string.Join(" ", state));
            }

            return new Android.Gms.Tasks.Task(new Java.Lang.JavaString(state[1]));
        }

        public Android.Gms.Tasks.Task DeleteToken()
        {
            if (File.Exists(TokenFile))
                File.WriteAllText(TokenFile, File.ReadAllText(TokenFile).Split(' ')[0]);
            return new Android.Gms.Tasks.Task(null);
        }
    }
}

namespace Abbi.IO.Abbisdk
{
    public static class ABBI
    {
        public static string UserId { get; private set; }

        public static bool IsRunning { get; private set; }

        public static void SetUserId(string userId) => UserId = userId;

        public static void Start(string appId, string secretKey, Application application) => IsRunning = true;

        public static void Stop() => IsRunning = false;
    }
}

namespace Plugin.CurrentActivity
{
    public interface ICurrentActivity
    {
        Activity Activity { get; set; }

        void Init(Application application);

        void Init(Activity activity, Bundle bundle);
    }

    public static class CrossCurrentActivity
    {
        public static ICurrentActivity Current { get; } = new CurrentActivity();

        sealed class CurrentActivity : ICurrentActivity
        {
            public Activity Activity { get; set; }

            public void Init(Application application)
            {
            }

            public void Init(Activity activity, Bundle bundle) => Activity = activity;
        }
    }
}
