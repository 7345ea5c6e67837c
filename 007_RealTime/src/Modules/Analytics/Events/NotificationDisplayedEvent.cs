/*
 * An analytics event for a displayed task notification: its name joins a prefix chosen from the
 * task state with NotificationDisplayed, and its label text is the task type.
 */
using Common.Analytics;
using RealTime.Wearable.Enums;

namespace RealTime.Analytics
{
    public class NotificationDisplayedEvent : AnalyticsEvent
    {
        private readonly string _taskType;

        public NotificationDisplayedEvent(TaskState taskState, string taskType) : base(TaskStateToString(taskState) + "NotificationDisplayed")
        {
            _taskType = taskType;
        }

        public override string GetLabelText()
        {
            return _taskType;
        }

        /// <summary>
        /// Maps a state to its name prefix, so Critical gives 15minNotificationDisplayed; NewTasks
        /// or any other value falls to the default and the name becomes plain
        /// NotificationDisplayed.
        /// </summary>
        private static string TaskStateToString(TaskState taskState)
        {
            switch (taskState)
            {
                case TaskState.Critical:
                    return "15min";
                case TaskState.Overdue:
                    return "Overdue";
                case TaskState.Normal:
                    return "30min";
                default:
                    return string.Empty;
            }
        }
    }
}
