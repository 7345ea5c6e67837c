/*
 * Loads and presents one location's tasks as two collapsible groups, overdue and upcoming. Prepare
 * or RestoreState supply the location id and section expansion choices. PopulateDataAsync then
 * runs a pending configuration update, queries TaskManager with the stored sort and excluded task
 * types, and builds the two group headers. It publishes them through Items on the main thread.
 * Expansion state is copied out of Items into nullable properties before navigating to settings or
 * saving page state, so the next populate reuses it.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;
using Common.ViewModels;
using Common.Helpers;
using Common.Infrastructure;
using Common.Infrastructure.Interfaces;
using Common.UI.Infrastructure.CrossAppNavigation.Interfaces;
using Common.UI.Interfaces.Managers;
using Common.UI.Infrastructure.PageRestore;
using Common.UI.Infrastructure.PageRestore.Interfaces;
using Common.Collections;
using RealTime.Enums;
using RealTime.Managers;
using RealTime.Models.TaskLocation;
using RealTime.Models.TaskSettings;
using RealTime.ViewModels.Picker;
using Core.Extensions;
using RealTime.Helpers;
using RealTime.ViewModels.TaskSettings;

namespace RealTime.ViewModels.TaskLocation
{
	public class TaskLocationContentViewModel : BaseViewModel
	{
		#region -------------- Classes --------------

		/// <summary>
		/// Carries the location to show and whether the overdue section starts expanded when no
		/// saved expansion choice exists.
		/// </summary>
		public class NavigationData
		{
			public NavigationData(long locationId, bool expandOverdueSection)
			{
				LocationId = locationId;
				ExpandOverdueSection = expandOverdueSection;
			}

			public long LocationId { get; set; }

			public bool ExpandOverdueSection { get; set; }
		}

		/// <summary>
		/// Page state for restore; a null flag means no choice was captured, so PopulateDataAsync
		/// falls back to its defaults.
		/// </summary>
		public class State : BasePageState<NavigationData>
		{
			public State(NavigationData data) : base(data)
			{
			}

			#region -------------- Properties --------------

			public bool? IsOverDueSectionExpanded { get; set; }

			public bool? IsUpcomingSectionExpanded { get; set; }

            #endregion
        }

		#endregion

		#region -------------- Fields --------------

		private ICommand _taskSettingsCommand;
        private TaskSettingsModel _taskSettingsModel;
        private string _locationName;
        private ExtendedObservableCollection<PickerGroupHeaderViewModel<TasksGroupViewModel, TaskModel>> _items = new ExtendedObservableCollection<PickerGroupHeaderViewModel<TasksGroupViewModel, TaskModel>>();
        private bool _isLoadingFailed;
		private bool _isRefreshing;
		private bool _isFilterAvailable;

		#endregion

		#region -------------- Constructors -----------

		public TaskLocationContentViewModel(INavigationService navigationService,
											TaskManager taskManager,
											IApplicationsManager applicationsManager,
											ILocationManager locationManager)
		{
			NavigationService = navigationService;
			TaskManager = taskManager;
            ApplicationsManager = applicationsManager;
            LocationManager = locationManager;
        }

		#endregion

		#region -------------- Properties -------------

		protected INavigationService NavigationService { get; }

		protected TaskManager TaskManager { get; }

		protected IApplicationsManager ApplicationsManager { get; }

        protected ILocationManager LocationManager { get; }

        /// <summary>
        /// Stays null until SaveStateOfSections or RestoreState sets it; when set, it overrides
        /// ExpandOverdueSection in PopulateDataAsync.
        /// </summary>
        public bool? IsOverDueSectionExpanded { get; set; }

        public bool? IsUpcomingSectionExpanded { get; set; }

        public long LocationId { get; set; }

		public bool ExpandOverdueSection { get; set; }

		public ICommand RefreshCommand { get; set; }

		public bool IsRefreshing 
		{
			get => _isRefreshing;
			set
			{
                _isRefreshing = value;
                OnPropertyChanged(nameof(IsRefreshing));
            }
		}

		/// <summary>
		/// The command is created once, on first access. It captures section expansion before
		/// pushing the settings page, so the groups keep their state when PopulateDataAsync runs
		/// again.
		/// </summary>
		public ICommand TaskSettingsCommand => _taskSettingsCommand ?? (_taskSettingsCommand = new ThreadSafeCommand(async () =>
        {
            SaveStateOfSections();
            await NavigationService.PushAsync<TaskSettingsViewModel, TaskSettingsViewModel.NavigationData>(new TaskSettingsViewModel.NavigationData(false)).ConfigureAwait(false);
        }, 300, false));

        public ICommand OpenCounterCommand { get; set; }

		public ICommand OpenReconcilerCommand { get; set; }

		public TaskSettingsModel TaskSettingsModel 
		{ 
			get => _taskSettingsModel;
			set
			{
				// IsFilterCustom is derived from this model, so it is re-announced only when
				// SetProperty reports a real change.
				if (SetProperty(ref _taskSettingsModel, value))
				{
                    OnPropertyChanged(nameof(IsFilterCustom));
                }
			}
		}

        /// <summary>
        /// True only when the exclusion list has at least one entry; a null model or null list
        /// gives false.
        /// </summary>
        public bool IsFilterCustom => TaskSettingsModel?.ExcludedTaskTypes?.Any() == true;

        public ExtendedObservableCollection<PickerGroupHeaderViewModel<TasksGroupViewModel, TaskModel>> Items 
		{ 
			get => _items;
			set
			{
				// The update is queued to the main thread and copied into the existing collection
				// rather than swapping the instance, so bindings keep the same object. A null or
				// empty value clears it. Because the work is queued, a read of Items right after
				// setting it may still see the old contents.
				Device.BeginInvokeOnMainThread(() =>
				{
					if (value?.Any() == true)
					{
						_items?.ReplaceRange(value);
					}
					else
					{
						_items?.Clear();
					}
					OnPropertyChanged(nameof(Items));
				});
			}
		}

		public string LocationName 
		{
			get => _locationName;
			set => SetProperty(ref _locationName, value);
		}

		public bool IsLoadingFailed
        {
			get => _isLoadingFailed;
			set => SetProperty(ref _isLoadingFailed, value);
        }

		public bool IsFilterAvailable
		{
			get => _isFilterAvailable;
			set => SetProperty(ref _isFilterAvailable, value);
		}

		#endregion

		#region -------------- Methods ---------------

		public async Task PopulateDataAsync()
        {
			// Ends any pull-to-refresh indicator before loading starts.
			IsRefreshing = false;
            TaskSettingsModel = TaskManager.GetTaskSettings();

			// If a required configuration update fails, no tasks are requested and the page is
			// marked as failed.
			if (await UpdateConfigurationIfNeeded().ConfigureAwait(false))
			{
				var locationTasks = await TaskManager.GetTasksForLocationAsync(LocationId, TaskSettingsModel.TaskSort, TaskSettingsModel.ExcludedTaskTypes).ConfigureAwait(false);
				// Both lists must be present to build the groups; if either is null, Items is
				// cleared instead.
				if (locationTasks.OverdueTasks != null && locationTasks.TodoTasks != null)
				{
					var expandOverdueGroup = new TasksGroupViewModel()
					{
						IsOverdue = true,
						Count = locationTasks.OverdueTasks.Count()
					};

					// A saved user choice wins; otherwise the navigation flag decides whether the
					// overdue group opens expanded.
					var overdueTasksGroup = new PickerGroupHeaderViewModel<TasksGroupViewModel, TaskModel>(
						1,
						MobileResources.Overdue,
						IsOverDueSectionExpanded ?? ExpandOverdueSection,
						expandOverdueGroup);

					if (locationTasks.OverdueTasks.Any())
					{
						locationTasks.OverdueTasks.ForEach(overdueTask => InitTaskModel(overdueTask, locationTasks.FranchiseId));
						overdueTasksGroup.AddRange(locationTasks.OverdueTasks.Select(BuildTaskViewModel));
					}
					else
					{
						// An empty group gets one placeholder row with empty text and a null
						// model, so the section still has an item under its header.
						overdueTasksGroup.Add(new PickerItemViewModel<TaskModel>(0, string.Empty, false, false, null));
					}

					var expandUpcomingGroup = new TasksGroupViewModel()
					{
						IsOverdue = false,
						Count = locationTasks.TodoTasks.Count()
					};

					// With no saved choice, the upcoming group defaults to expanded.
					var upcomingTasksGroup = new PickerGroupHeaderViewModel<TasksGroupViewModel, TaskModel>(
						2,
						MobileResources.Upcoming,
						IsUpcomingSectionExpanded ?? true,
						expandUpcomingGroup);

					if (locationTasks.TodoTasks.Any())
					{
						locationTasks.TodoTasks.ForEach(todoTask => InitTaskModel(todoTask, locationTasks.FranchiseId));
						upcomingTasksGroup.AddRange(locationTasks.TodoTasks.Select(BuildTaskViewModel));
					}
					else
					{
						upcomingTasksGroup.Add(new PickerItemViewModel<TaskModel>(0, string.Empty, false, false, null));
					}

					// The order matters: SaveStateOfSections reads index 0 as overdue and index 1
					// as upcoming.
					Items = new ExtendedObservableCollection<PickerGroupHeaderViewModel<TasksGroupViewModel, TaskModel>>
					{
						overdueTasksGroup,
						upcomingTasksGroup
					};
				}
				else
				{
					Items = null;
				}

				LocationName = locationTasks.LocationName;

				// Only a null OverdueTasks counts as a failure here. When either list is null,
				// Items was already cleared above.
				IsLoadingFailed = locationTasks.OverdueTasks == null;
			}
			else
			{
				Items = null;
                IsLoadingFailed = true;
			}

            // Filtering is offered exactly when loading did not fail.
            IsFilterAvailable = !IsLoadingFailed;
        }

		public void SaveStateOfSections()
		{
			// This relies on the two-group layout built by PopulateDataAsync. With no items it
			// does nothing, so previously captured choices survive.
			if (Items?.Any() == true)
			{
				IsOverDueSectionExpanded = Items[0].IsExpanded;
				IsUpcomingSectionExpanded = Items[1].IsExpanded;
			}
		}

		private PickerItemViewModel<TaskModel> BuildTaskViewModel(TaskModel model)
		{
			return new PickerItemViewModel<TaskModel>(0, model.TaskName, false, false, model);
		}

		/// <summary>
		/// Stamps each task with the franchise id, the app access flags and the command instances
		/// current at this moment. Commands assigned later do not reach models that were already
		/// built.
		/// </summary>
		private void InitTaskModel(TaskModel model, long franchiseId)
		{
			model.FranchiseId = franchiseId;
			model.IsCounterAppAccessible = ApplicationsManager.IsApplicationAccessible(Common.Enums.ApplicationType.Counter);
			model.IsReconcilerAppAccessible = ApplicationsManager.IsApplicationAccessible(Common.Enums.ApplicationType.Reconciler);
			model.IsCreateVOAvailable = ApplicationsManager.IsConfigurationForCreateVOAvailable;
			model.OpenCounterCommand = OpenCounterCommand;
			model.OpenReconcilerCommand = OpenReconcilerCommand;
		}

		/// <summary>
		/// Must run before PopulateDataAsync, because LocationId drives the task query. A null
		/// argument throws.
		/// </summary>
		public void Prepare(NavigationData navigationData)
        {
			if (navigationData == null)
			{
				throw new ArgumentNullException(nameof(navigationData));
			}

			LocationId = navigationData.LocationId;
			ExpandOverdueSection = navigationData.ExpandOverdueSection;
        }

		public State SaveState()
		{
			SaveStateOfSections();

			// Expansion is captured first, so the saved state reflects what the user currently
			// sees.
			return new State(new NavigationData(LocationId, ExpandOverdueSection))
			{
				IsOverDueSectionExpanded = IsOverDueSectionExpanded,
				IsUpcomingSectionExpanded = IsUpcomingSectionExpanded,
			};
		}

		/// <summary>
		/// Only the two expansion flags are copied; LocationId and ExpandOverdueSection are not
		/// touched here.
		/// </summary>
		public void RestoreState(State state)
		{
			if (state == null)
			{
				throw new ArgumentNullException(nameof(state));
			}

			IsOverDueSectionExpanded = state.IsOverDueSectionExpanded;
            IsUpcomingSectionExpanded = state.IsUpcomingSectionExpanded;
        }

        /// <summary>
        /// Returns true when no update is pending. The pending flag is cleared only after a
        /// successful update, so a failed update is retried on the next populate.
        /// </summary>
        private async Task<bool> UpdateConfigurationIfNeeded()
        {
            bool isConfigUpdateSuccessful = true;
            if (ImpactPreferencesHelper.IsNeedToUpdateAppConfigs)
            {
                isConfigUpdateSuccessful = await LocationManager.UpdateConfigurationAfterAppUpdating().ConfigureAwait(false);
                if (isConfigUpdateSuccessful)
                {
                    ImpactPreferencesHelper.IsNeedToUpdateAppConfigs = false;
                }
            }

            return isConfigUpdateSuccessful;
        }

        #endregion
    }
}
