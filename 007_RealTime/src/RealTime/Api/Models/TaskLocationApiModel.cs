/*
 * Content map for one location's tasks. It splits them into overdue and to-do lists of TaskModel
 * rather than TaskApiModel.
 */
using System.Collections.Generic;
using Common.Api.Models;
using RealTime.Models.TaskLocation;

namespace RealTime.Api.Models
{
    public class TaskLocationApiModel : BaseApiContentMap
    {
        public IEnumerable<TaskModel> OverdueTasks { get; set; }
        public IEnumerable<TaskModel> TodoTasks { get; set; }
        public string LocationName { get; set; }
        public long FranchiseId { get; set; }
    }
}
