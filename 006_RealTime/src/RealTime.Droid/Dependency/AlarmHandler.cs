/*
 * Reads an XML-serialized TaskNotification from the intent's string extra and passes its fields to
 * a new LocalNotificationService. A missing intent or an empty extra ends the call with no
 * notification.
 */
using System.IO;
using System.Xml.Serialization;
using Android.Content;
using RealTime.Wearable.Models;

namespace RealTime.Droid.Dependency
{
    /// <summary>
    /// Receives a task reminder's alarm when it is due and posts its notification.
    /// </summary>
    public class AlarmHandler : BroadcastReceiver
    {
        public override void OnReceive(Context context, Intent intent)
        {
            var data = intent?.GetStringExtra("ImpactLocalNotification");
            // This also covers a null intent, since ?. then yields null.
            if (string.IsNullOrEmpty(data))
            {
                return;
            }

            TaskNotification notification;
            using (var reader = new StringReader(data))
            {
                // XML that does not deserialize makes Deserialize throw inside OnReceive.
                notification = (TaskNotification)new XmlSerializer(typeof(TaskNotification)).Deserialize(reader);
            }

            new LocalNotificationService().SetTaskNotification(notification.TaskId, notification.Title, notification.Text, 0, notification.TaskType, notification.TaskState);
        }
    }
}
