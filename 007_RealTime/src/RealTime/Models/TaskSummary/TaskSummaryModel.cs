/*
 * Task counts across locations: a total, the overdue and to-do counts, and a per-location
 * breakdown in Locations.
 */
using System.Collections.Generic;

namespace RealTime.Models.TaskSummary
{
    public class TaskSummaryModel
    {
        #region Properties

        public int Total { get; set; }
        public int TodoCount { get; set; }
        public int OverdueCount { get; set; }
        public IList<TaskSummaryLocationModel> Locations { get; set; }

        #endregion
    }
}
