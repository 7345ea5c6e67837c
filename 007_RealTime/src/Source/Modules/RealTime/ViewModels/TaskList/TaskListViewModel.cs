/*
 * Shows the task list for AppSettings.DateForTasks. PopulateDataAsync runs a sync and, only when
 * that sync reports no refresh, loads the current location's tasks from TaskManager.
 * OnTaskListUpdated also reloads the tasks whenever the concrete SyncManager raises
 * TaskListUpdated, but only between calls to Subscribe and Unsubscribe. Assigning Items sorts the
 * tasks and raises change notifications for the list, the date text and both empty-state labels.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Common.Analytics;
using Common.Attributes;
using Common.Infrastructure;
using Common.Infrastructure.Extensions;
using Common.Infrastructure.Interfaces;
using Common.Services;
using Core.Extensions;
using RealTime.Analytics;
using RealTime.Managers;
using RealTime.ViewModels.Home.Master;

namespace RealTime.ViewModels.TaskList
{
	/// <summary>
	/// The Task list for the selected date
	/// </summary>
	[Detail(typeof(HomeMasterViewModel))]
	[AnalyticsPage("TaskList")]
	public class TaskListViewModel : BaseDetailPageViewModel
	{
		#region Fields

		private IEnumerable<TaskItemViewModel> _items;

		#endregion

		#region Properties

		protected ISyncManager SyncManager { get; }

		protected TaskManager TaskManager { get; }

		#endregion

		#region Constructors

		public TaskListViewModel(
			INavigationService navigationService,
			IDialogService dialogService,
			Providers.Interfaces.ITabNavigationModelsProvider tabNavigationModelsProvider,
			ISyncManager syncManager,
			TaskManager taskManager)
			: base(navigationService, dialogService, tabNavigationModelsProvider)
		{
			SyncManager = syncManager;
			TaskManager = taskManager;

			PageTitle = MobileResources.TaskListPageTitle;
		}

		#endregion

		#region Public

		public string DateString => AppSettings.Instance.DateForTasks.ToString(AppSettings.Instance.LocationDateFormat, CultureInfo.InvariantCulture);

		/// <summary>
		/// The entire full task list for the date.
		/// </summary>
		public IEnumerable<TaskItemViewModel> Items
		{
			get => _items;
			set
			{
				// OrderBy on a bool puts false before true, so a task whose DueDateTime exactly
				// equals DateForTasks sorts after every other task. The remaining keys run due
				// date, start, name, description. The value must not be null, because OrderBy
				// throws on a null source. The sorted sequence is deferred and is re-evaluated on
				// each enumeration, including each Count() below.
				_items = value
					.OrderBy(x => x.DueDateTime == AppSettings.Instance.DateForTasks)
					.ThenBy(x => x.DueDateTime)
					.ThenBy(x => x.StartDateTime)
					.ThenBy(x => x.Name)
					.ThenBy(x => x.Description);

				OnPropertyChanged(nameof(IsNoTasksLabelVisible));
				OnPropertyChanged(nameof(IsErrorLabelVisible));
				OnPropertyChanged(nameof(DateString));
				OnPropertyChanged(nameof(Items));
			}
		}

		/// <summary>
		/// With an empty list, the error label shows if the last task sync was before today, and
		/// the no-tasks label shows otherwise. With a null Items, null == 0 is false, so neither
		/// label shows.
		/// </summary>
		public bool IsNoTasksLabelVisible => !IsFirstLoadOnToday && Items?.Count() == 0;

		public bool IsErrorLabelVisible => IsFirstLoadOnToday && Items?.Count() == 0;

		#endregion

		#region Commands

		public override ICommand RefreshCommand => new ThreadSafeCommand(
		arg =>
		{
			// A null argument counts as a pull-down refresh and any other argument as the refresh
			// button. IsManualUpdate is set before the base refresh runs.
			AnalyticsService.TrackEvent(arg is null ? new RefreshedByPullDownEvent() : (AnalyticsEvent)new ButtonPressedEvent("RefreshTasks"));

			AppSettings.Instance.IsManualUpdate = true;

			base.RefreshCommand?.Execute(arg);
		}, 300, false);

		#endregion

		#region static Properties

		private static bool IsFirstLoadOnToday => AppSettings.Instance.LastTaskSyncDateTime < DateTime.Today;

		#endregion

		#region Event Receivers

		public void Subscribe()
		{
			((RealTime.Managers.SyncManager)SyncManager).TaskListUpdated += OnTaskListUpdated;
		}

		public void Unsubscribe()
		{
			((RealTime.Managers.SyncManager)SyncManager).TaskListUpdated -= OnTaskListUpdated;
		}

		#endregion

		#region Private helpers

		protected override async Task PopulateDataAsync()
		{
			await base.PopulateDataAsync().ConfigureAwait(false);

			IsRefreshing = false;
			// The selected task is cleared before syncing.
			AppSettings.SelectedTaskId = 0;

			var refreshed = await SyncManager.RunSyncDataAsync(true).ConfigureAwait(false);

			// When the sync reports a refresh, Items is not set here; it changes only through
			// OnTaskListUpdated.
			if (!refreshed)
			{
				Items = TaskManager.GetTasks(AppSettings.Instance.CurrentLocation.Key);
			}
		}

		private void OnTaskListUpdated(object sender, EventArgs e)
		{
			Items = TaskManager.GetTasks(AppSettings.Instance.CurrentLocation.Key);
		}

		#endregion
	}
}
