/*
 * Schedules and shows task reminders on Android as local notifications. When the delay is
 * positive, the task is serialized to XML and handed to AlarmManager as a broadcast to
 * AlarmHandler. Otherwise a notification that opens TasksActivity is posted at once. Each call
 * takes a new integer id from a shared counter. The ids of scheduled alarms are stored as an XML
 * list in shared preferences, so CancelAllTaskNotifications can rebuild and cancel the matching
 * pending intents later, even after a restart.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using Android.App;
using Android.Content;
using AndroidX.Core.App;
using Java.Lang;
using RealTime.Wearable.Enums;
using RealTime.Wearable.Models;

[assembly: Xamarin.Forms.Dependency(typeof(RealTime.Droid.Dependency.LocalNotificationService))]

namespace RealTime.Droid.Dependency
{
    /// <summary>
    /// Registered through the assembly Dependency attribute, so shared Xamarin.Forms code resolves
    /// it as the local notification service.
    /// </summary>
    public class LocalNotificationService : LocalNotification.ILocalNotificationService
    {
        /// <summary>
        /// Guards the check, seed and increment of _uniqueKey, so concurrent callers never get the
        /// same id.
        /// </summary>
        private static readonly object _lockObject = new object();

        /// <summary>
        /// Last id handed out; zero means it has not yet been seeded in this process.
        /// </summary>
        private static int _uniqueKey;

        static Context Context => Application.Context;

        public void SetTaskNotification(long id, string title, string text, double secondsToNotification, string taskType, TaskState state)
        {
            int alarmId;
            lock (_lockObject)
            {
                // Seeds the counter from the largest stored id, so new alarms do not reuse ids
                // still scheduled. For example, stored [3, 7] gives 7, so the next id is 8. An
                // empty store leaves it at 0, so the next id is 1.
                if (_uniqueKey == 0)
                {
                    foreach (int savedId in GetAlarmIds())
                    {
                        if (savedId > _uniqueKey)
                        {
                            _uniqueKey = savedId;
                        }
                    }
                }

                // The id serves as the PendingIntent request code and the alarm's identity, and in
                // the immediate branch also as the notification id.
                alarmId = ++_uniqueKey;
            }

            // Zero or negative delays skip the alarm and post the notification right away.
            if (secondsToNotification > 0)
            {
                var alarmManager = (AlarmManager)Context.GetSystemService(Context.AlarmService);

                var notification = new TaskNotification { TaskId = id, Title = title, Text = text, TaskState = state };

                // Converts seconds to an absolute wall-clock time in milliseconds; 1.5 s adds 1500
                // ms, and fractional milliseconds are truncated.
                long triggerTime = JavaSystem.CurrentTimeMillis() + (long)(secondsToNotification * 1000);

                // The XML payload travels as an intent extra, so the receiver can rebuild the
                // TaskNotification.
                var pi = GetPendingIntent(alarmId, SerializeNotification(notification));

                using (var info = new AlarmManager.AlarmClockInfo(triggerTime, pi))
                {
                    alarmManager.SetAlarmClock(info, pi);
                }

                // Only alarms set through AlarmManager are recorded, since those are the only ones
                // CancelAllTaskNotifications cancels.
                IList<int> alarmIds = GetAlarmIds();
                alarmIds.Add(alarmId);
                SaveAlarmIds(alarmIds);
            }
            else
            {
                using (var intent = new Intent(Context, typeof(TasksActivity)))
                {
                    intent.AddFlags(ActivityFlags.NewTask | ActivityFlags.ClearTask);
                    intent.PutExtra("TaskId", id);
                    // Using alarmId as the request code keeps each notification's tap intent, and
                    // its TaskId extra, separate from the others.
                    var pendingIntent = PendingIntent.GetActivity(Context, alarmId, intent, 0);

                    using (var bigTextStyle = new NotificationCompat.BigTextStyle())
                    {
                        bigTextStyle.BigText(text);
                        var channelId = Context.Resources.GetString(Common.Droid.Resource.String.default_notification_channel_id);

                        using (var builder = new NotificationCompat.Builder(Context, channelId))
                        {
                            builder.SetContentTitle(title);
                            builder.SetContentText(text);
                            builder.SetAutoCancel(true);
                            builder.SetDefaults((int)(NotificationDefaults.Sound | NotificationDefaults.Vibrate));
                            builder.SetVisibility((int)NotificationVisibility.Private);
                            builder.SetColor(Resource.Color.notification_color);
                            builder.SetSmallIcon(Resource.Drawable.notification_icon);
                            builder.SetContentIntent(pendingIntent);
                            builder.SetStyle(bigTextStyle);

                            // Notifying with the same id would replace an existing notification; a
                            // fresh alarmId makes each one separate.
                            NotificationManagerCompat.From(Context).Notify(alarmId, builder.Build());

                            // Analytics is skipped when Xamarin.Forms has not been initialized in
                            // this process.
                            if (Xamarin.Forms.Forms.IsInitialized)
                            {
                                Common.Services.AnalyticsService.Instance.TrackEvent(new Analytics.NotificationDisplayedEvent(state, taskType));
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Cancels every recorded alarm and then clears the stored list; notifications already
        /// shown are not removed.
        /// </summary>
        public void CancelAllTaskNotifications()
        {
            var alarmManager = (AlarmManager)Context.GetSystemService(Context.AlarmService);

            foreach (int alarmId in GetAlarmIds())
            {
                // Built without the extra, but PendingIntent matching ignores extras, so the same
                // action and request code find the scheduled intent.
                PendingIntent pi = GetPendingIntent(alarmId);

                alarmManager.Cancel(pi);
            }

            // Clears the store so a later process seeds the counter from zero again.
            SaveAlarmIds(new List<int>());
        }

        private static string SerializeNotification(TaskNotification notification)
        {
            var serializer = new XmlSerializer(notification.GetType());

            using (var sw = new StringWriter())
            {
                serializer.Serialize(sw, notification);

                return sw.ToString();
            }
        }

        private static PendingIntent GetPendingIntent(int id, string extraData = null)
        {
            using (var notificationIntent = new Intent(Context, typeof(AlarmHandler)))
            {
                // A per-id action keeps the intents for different alarms from matching each other.
                notificationIntent.SetAction($"TaskNotification#{id}");

                if (extraData != null)
                {
                    notificationIntent.PutExtra("ImpactLocalNotification", extraData);
                }

                // UpdateCurrent replaces the extras of an existing matching intent instead of
                // keeping the old payload.
                return PendingIntent.GetBroadcast(Context, id, notificationIntent, PendingIntentFlags.UpdateCurrent);
            }
        }

        /// <summary>
        /// Reads the stored id list. If the entry is missing or unreadable, the caught exceptions
        /// leave the result as an empty list.
        /// </summary>
        private static IList<int> GetAlarmIds()
        {
            ISharedPreferences prefs = Context.GetSharedPreferences("ImpactLocalNotification", 0);

            var serializer = new XmlSerializer(typeof(List<int>));

            var alarmIds = new List<int>();
            try
            {
                using (var sr = new StringReader(prefs.GetString("ImpactLocalNotification", string.Empty)))
                {
                    using (XmlReader reader = XmlReader.Create(sr))
                    {
                        alarmIds = (List<int>)serializer.Deserialize(reader);
                    }
                }
            }
            catch (ArgumentNullException) { }
            catch (XmlException) { }
            catch (InvalidOperationException) { }

            return alarmIds;
        }

        /// <summary>
        /// Overwrites the whole stored list, so callers must pass the full set read from
        /// GetAlarmIds plus any changes.
        /// </summary>
        private static void SaveAlarmIds(IList<int> alarmIds)
        {
            var serializer = new XmlSerializer(typeof(List<int>));

            using (var sw = new StringWriter())
            {
                serializer.Serialize(sw, alarmIds);

                ISharedPreferences prefs = Context.GetSharedPreferences("ImpactLocalNotification", 0);

                var editor = prefs.Edit();
                editor.PutString("ImpactLocalNotification", sw.ToString());
                // Commit writes synchronously, so a GetAlarmIds call made right after sees the new
                // list.
                editor.Commit();
            }
        }
    }
}
