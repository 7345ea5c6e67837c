/*
 * A contract to schedule a named task notification with a state after a delay in seconds, or to
 * cancel all of them.
 */
using RealTime.Wearable.Enums;

namespace RealTime.Wearable.LocalNotification
{
    public interface ILocalNotificationService
    {
        void SetTaskNotification(long id, string name, TaskState state, double secondsToNotification);

        void CancelAllTaskNotifications();
    }
}
