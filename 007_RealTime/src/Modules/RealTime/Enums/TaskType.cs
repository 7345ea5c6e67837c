namespace RealTime.Enums
{
    /// <summary>
    /// The server's task types whose start time the app reads from a task field.
    /// </summary>
    public enum TaskType
    {
        TEAMWORX,

        STAFFING_LEVEL_TEMPLATE_TASKS
    }
}
