/*
 * Overdue and to-do task counts for a single location, identified by its id and name.
 */
namespace RealTime.Models.TaskSummary
{
    public class TaskSummaryLocationModel
    {
        #region Properties

        public long LocationId { get; set; }
        public string LocationName { get; set; }
        public int OverdueCount { get; set; }
        public int TodoCount { get; set; }

        #endregion
    }
}
