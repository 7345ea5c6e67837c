/*
 * Read-only view of a task-summary location model that exposes its name, to-do count and overdue
 * count for binding.
 */
using Common.ViewModels;
using RealTime.Models.TaskSummary;

namespace RealTime.ViewModels.TaskSummary
{
    public class TaskSummaryLocationItemViewModel : BaseViewModel
    {
        public TaskSummaryLocationModel Model { get; set; }

        public int TodoCount => Model.TodoCount;

        public int OverdueCount => Model.OverdueCount;

        public string LocationName => Model.LocationName;
    }
}
