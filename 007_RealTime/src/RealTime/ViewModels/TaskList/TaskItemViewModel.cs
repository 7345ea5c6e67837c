/*
 * Presents a task row with a name, an optional description, due and start times, and a green or
 * red status icon based on the due time compared with the app's task date.
 */
using System;
using System.Globalization;
using Common.Helpers;
using Common.Infrastructure.Interfaces;
using Common.ViewModels;
using Xamarin.Forms;

namespace RealTime.ViewModels.TaskList
{
	public class TaskItemViewModel : BaseCellViewModel
	{
		public TaskItemViewModel(
			INavigationService navigationService,
			IDialogService dialogService)
			: base(dialogService, navigationService)
		{
		}

		public string Name { get; set; }
		public string Description { get; set; }

		public DateTime DueDateTime { get; set; }

		/// <summary>
		/// Optionally set the timestamp of when the task can begin
		/// </summary>
		public DateTime? StartDateTime { get; set; }

		public ImageSource StatusImageSource
		{
			get
			{
				// Example: the task date is midnight and the current time is 14:00. A task due at
				// 15:00 that day is future and green, one due at 10:00 is red, and one due exactly
				// at midnight is green.
				var isFutureTask = this.DueDateTime > AppSettings.Instance.DateForTasks + DateTime.Now.TimeOfDay;
				var lightIcon = DueDateTime == AppSettings.Instance.DateForTasks || isFutureTask
									? "green"
									: "red";

				return ImageSourceHelper.GetImageSource("lightning_" + lightIcon + "_icon", "TaskList");
			}
		}

		public bool IsDescriptionVisible => !string.IsNullOrWhiteSpace(Description);

		public bool IsStartTimeVisible => StartDateTime != null;

		/// <summary>
		/// A due time equal to the task date shows the localized Today text; any other shows the
		/// invariant short time.
		/// </summary>
		public string DueTimeString => DueDateTime == AppSettings.Instance.DateForTasks ? MobileResources.Today : DueDateTime.ToString("t", CultureInfo.InvariantCulture);

		public string StartTimeString => StartDateTime?.ToString("t", CultureInfo.InvariantCulture) ?? string.Empty;
	}
}
