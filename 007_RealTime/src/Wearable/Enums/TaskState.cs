/*
 * Task urgency states: Critical and Normal carry 15 and 30, the same minutes
 * NotificationDisplayedEvent puts in its names, while Overdue is zero and NewTasks is -1.
 */
namespace RealTime.Wearable.Enums
{
    public enum TaskState
    {
        Overdue = 0,

        Critical = 15,

        Normal = 30,

        NewTasks = -1
    }
}
