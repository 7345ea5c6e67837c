namespace RealTime.ViewModels.TaskLocation
{
	/// <summary>
	/// The Tasks count group info(Overdue, Future and Today).
	/// </summary>
	public class TasksGroupViewModel
	{
		public int Count { get; set; }

		public bool IsOverdue { get; set; }
	}
}
