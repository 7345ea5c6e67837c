// Stand-in for Android.App's alarms, notifications and date picker dialog, and AndroidX's NotificationCompat:
// alarms are kept, with their pending intents, until they are due or cancelled; an alarm set and a posted
// notification are handed to the stand-in device, which the text host prints as one line.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Xamarin.Forms.Internals;

namespace Android.App
{
    /// <summary>Keeps the alarms; when one is due, its broadcast goes to its receiver on the main thread.</summary>
    public class AlarmManager : Java.Lang.Object
    {
        static readonly List<(long TriggerTime, PendingIntent Operation)> Alarms = new List<(long, PendingIntent)>();
        static readonly Dictionary<PendingIntent, System.Threading.Timer> Timers = new Dictionary<PendingIntent, System.Threading.Timer>();

        /// <summary>The alarms set and not yet due or cancelled, soonest first.</summary>
        public static IReadOnlyList<(long TriggerTime, PendingIntent Operation)> Scheduled
        {
            get
            {
                lock (Alarms)
                    return Alarms.OrderBy(alarm => alarm.TriggerTime).ToList();
            }
        }

        public void SetAlarmClock(AlarmClockInfo info, PendingIntent operation)
        {
            lock (Alarms)
            {
                Cancel(operation);
                Alarms.Add((info.TriggerTime, operation));
                var delay = Math.Max(0, info.TriggerTime - Java.Lang.JavaSystem.CurrentTimeMillis());
                Timers[operation] = new System.Threading.Timer(_ => Fire(operation), null, delay, System.Threading.Timeout.Infinite);
            }

            StandInDevice.Report("alarm set for " + DateTimeOffset.FromUnixTimeMilliseconds(info.TriggerTime).LocalDateTime.ToString("HH:mm", System.Globalization.CultureInfo.InvariantCulture));
        }

        public void Cancel(PendingIntent operation) => Remove(operation);

        static void Remove(PendingIntent operation)
        {
            lock (Alarms)
            {
                Alarms.RemoveAll(alarm => alarm.Operation.Equals(operation));
                if (Timers.Remove(operation, out var timer))
                    timer.Dispose();
            }
        }

        /// <summary>Time passes until the soonest alarm: it goes off now. False when no alarm is set.</summary>
        public static bool GoOffNext()
        {
            var next = Scheduled.FirstOrDefault();
            if (next.Operation == null)
                return false;
            Fire(next.Operation);
            return true;
        }

        static void Fire(PendingIntent operation)
        {
            lock (Alarms)
            {
                if (!Alarms.Any(alarm => alarm.Operation.Equals(operation)))
                    return;
                Remove(operation);
            }

            if (operation.IsBroadcast && operation.Intent.Component != null)
                Xamarin.Forms.Device.BeginInvokeOnMainThread(() =>
                    ((BroadcastReceiver)Activator.CreateInstance(operation.Intent.Component)).OnReceive(Application.Context, operation.Intent));
        }

        public class AlarmClockInfo : Java.Lang.Object
        {
            /// <summary>
            /// The show intent is dropped here; Android keeps it for GetShowIntent.
            /// </summary>
            public AlarmClockInfo(long triggerTime, PendingIntent showIntent) => TriggerTime = triggerTime;

            public long TriggerTime { get; }
        }
    }

    /// <summary>An intent to send later; two are the same when their request code and intent action match.</summary>
    public class PendingIntent : Java.Lang.Object
    {
        PendingIntent(int requestCode, Intent intent, bool isBroadcast)
        {
            RequestCode = requestCode;
            Intent = intent;
            IsBroadcast = isBroadcast;
        }

        public int RequestCode { get; }

        public Intent Intent { get; }

        public bool IsBroadcast { get; }

        /// <summary>
        /// Context and flags are ignored, so UpdateCurrent never refreshes the extras of a matching
        /// existing intent as it does on Android.
        /// </summary>
        public static PendingIntent GetActivity(Context context, int requestCode, Intent intent, PendingIntentFlags flags) => new PendingIntent(requestCode, intent, false);

        public static PendingIntent GetBroadcast(Context context, int requestCode, Intent intent, PendingIntentFlags flags) => new PendingIntent(requestCode, intent, true);

        public override bool Equals(object obj) => obj is PendingIntent other && other.RequestCode == RequestCode
            && other.IsBroadcast == IsBroadcast && other.Intent?.Action == Intent?.Action && other.Intent?.Component == Intent?.Component;

        public override int GetHashCode() => RequestCode;
    }

    [Flags]
    public enum PendingIntentFlags
    {
        UpdateCurrent = 134217728,
        Immutable = 67108864
    }

    public class Notification : Java.Lang.Object
    {
        public string Title { get; set; }

        public string Text { get; set; }

        public PendingIntent ContentIntent { get; set; }
    }

    [Flags]
    public enum NotificationDefaults
    {
        Sound = 1,
        Vibrate = 2
    }

    public enum NotificationVisibility
    {
        Private = 0,
        Public = 1
    }

    public class Dialog : Java.Lang.Object
    {
        /// <summary>
        /// Show does nothing in this stub; on Android it puts the dialog on screen.
        /// </summary>
        public void Show()
        {
        }
    }

    public class DatePickerDialog : Dialog
    {
        /// <summary>
        /// The callback and starting date are dropped, so nothing is reported; Android's dialog
        /// opens on that date and calls back with the user's choice.
        /// </summary>
        public DatePickerDialog(Context context, EventHandler<DateSetEventArgs> callBack, int year, int monthOfYear, int dayOfMonth)
        {
        }

        public Widget.DatePicker DatePicker { get; } = new Widget.DatePicker(null);

        public void UpdateDate(DateTime date)
        {
        }

        public class DateSetEventArgs : EventArgs
        {
            public DateSetEventArgs(DateTime date) => Date = date;

            public DateTime Date { get; }
        }
    }
}

namespace AndroidX.Core.App
{
    public static class NotificationCompat
    {
        public class Builder : Java.Lang.Object
        {
            readonly Android.App.Notification _notification = new Android.App.Notification();

            public Builder(Context context, string channelId)
            {
            }

            public Builder SetContentTitle(string title) => With(() => _notification.Title = title);
            public Builder SetContentText(string text) => With(() => _notification.Text = text);
            /// <summary>
            /// This and the other setters that just return this ignore their value, which AndroidX
            /// keeps in the notification.
            /// </summary>
            public Builder SetAutoCancel(bool autoCancel) => this;
            public Builder SetDefaults(int defaults) => this;
            public Builder SetVisibility(int visibility) => this;
            public Builder SetColor(int argb) => this;
            public Builder SetSmallIcon(int icon) => this;
            public Builder SetContentIntent(Android.App.PendingIntent intent) => With(() => _notification.ContentIntent = intent);
            public Builder SetStyle(Style style) => this;
            /// <summary>
            /// Build returns the one notification object the builder keeps filling; AndroidX builds
            /// a new Notification on each call.
            /// </summary>
            public Android.App.Notification Build() => _notification;

            Builder With(Action set)
            {
                set();
                return this;
            }
        }

        public abstract class Style : Java.Lang.Object
        {
        }

        public class BigTextStyle : Style
        {
            public BigTextStyle BigText(string text) => this;
        }
    }
}
