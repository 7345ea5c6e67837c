/*
 * An analytics event named TaskListReceived that reports the number of tasks as its numeric value.
 */
using Common.Analytics;

namespace RealTime.Analytics
{
    public class TaskListReceivedEvent : AnalyticsEvent
    {
        private readonly int _numberOfTasks;

        public TaskListReceivedEvent(int numberOfTasks) : base("TaskListReceived")
        {
            _numberOfTasks = numberOfTasks;
        }

        /// <summary>
        /// The int count widens to long without loss.
        /// </summary>
        public override long GetValue()
        {
            return _numberOfTasks;
        }
    }
}
