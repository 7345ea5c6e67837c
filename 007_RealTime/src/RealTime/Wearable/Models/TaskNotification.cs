/*
 * Task notification content for the wearable: task identifier, title, body text, task type as text
 * and the task's state.
 */
using RealTime.Wearable.Enums;

namespace RealTime.Wearable.Models
{
    public class TaskNotification
    {
        #region Properties

        public long TaskId { get; set; }
        public string Title { get; set; }
        public string Text { get; set; }
        public string TaskType { get; set; }
        public TaskState TaskState { get; set; }

        #endregion
    }
}
