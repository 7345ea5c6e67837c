/*
 * One location's tasks, split into overdue and to-do lists, with the franchise id of that
 * location.
 */
using System.Collections.Generic;

namespace RealTime.Models.TaskLocation
{
    public class TaskLocationModel
    {
        #region Properties

        public string LocationName { get; set; }
        public IEnumerable<TaskModel> OverdueTasks { get; set; }
        public IEnumerable<TaskModel> TodoTasks { get; set; }

        public long FranchiseId { get; set; }
        #endregion
    }
}
