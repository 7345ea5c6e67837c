/*
 * A contract to schedule a task notification by id after a delay in seconds, or to cancel all task
 * notifications.
 */
using RealTime.Wearable.Enums;

namespace RealTime.LocalNotification
{
    public interface ILocalNotificationService
    {
        void SetTaskNotification(long id, string title, string text, double secondsToNotification, string taskType, TaskState state);

        void CancelAllTaskNotifications();
    }
}
