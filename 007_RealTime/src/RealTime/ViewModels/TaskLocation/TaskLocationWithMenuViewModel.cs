/*
 * Shows the tasks for one location as a detail page by wrapping a TaskLocationContentViewModel,
 * giving it this page's refresh and cross-app open commands, and forwarding preparation, state
 * saving and restoring, and data population to it. The Counter and Reconciler commands first check
 * whether the target app can be opened. For vendor-order tasks they also run server checks, then
 * open the other app with the location id and a JSON argument, or else prompt for an update.
 * Automatic repopulation on back and resume is turned off at construction, and OnAppResume and
 * OnScreenResult decide those refreshes instead. A feature-configuration subscription made in the
 * constructor and dropped in OnDisappearing repopulates the content when that feature changes.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using Common.Attributes;
using Common.Enums;
using Common.Infrastructure;
using Common.Infrastructure.Interfaces;
using Common.UI.Infrastructure.PageRestore.Interfaces;
using Newtonsoft.Json;
using RealTime.Analytics;
using RealTime.Enums;
using RealTime.Helpers;
using RealTime.Managers;
using RealTime.ViewModels.Home.Master;
using Xamarin.Forms;

namespace RealTime.ViewModels.TaskLocation
{
	[Detail(typeof(HomeMasterViewModel))]
	public class TaskLocationWithMenuViewModel : BaseDetailPageViewModel, INavigateToViewModel<TaskLocationContentViewModel.NavigationData>,
		IRestorable<TaskLocationContentViewModel.State>, INavigationFromAwareAsync, IAcceptsResult<bool>, Common.Managers.Interfaces.IFeaturesConfigurationSubscriber
	{
		#region -- Properties --

		protected TaskManager TaskManager { get; }

		protected Common.UI.Infrastructure.CrossAppNavigation.Interfaces.IApplicationsManager ApplicationsManager { get; }

		protected Common.Managers.Interfaces.IFeaturesConfigurationManager FeaturesConfigurationManager { get; }

		#endregion

		#region -- Constructors --

		public TaskLocationWithMenuViewModel(
			INavigationService navigationService,
			IDialogService dialogService,
			Providers.Interfaces.ITabNavigationModelsProvider tabNavigationModelsProvider,
			TaskManager taskManager,
			Common.UI.Infrastructure.CrossAppNavigation.Interfaces.IApplicationsManager applicationsManager,
			Common.Managers.Interfaces.IFeaturesConfigurationManager featuresConfigurationManager,
			Common.UI.Interfaces.Managers.ILocationManager locationManager) :
			base(navigationService, dialogService, tabNavigationModelsProvider)
		{
			TaskManager = taskManager;
			ApplicationsManager = applicationsManager;
			FeaturesConfigurationManager = featuresConfigurationManager;

			PageTitle = MobileResources.TaskListPageTitle;

			// These command properties build a new ThreadSafeCommand on every read, so the content
			// view model keeps the instances created at this moment.
			TaskLocationContentViewModel = new TaskLocationContentViewModel(NavigationService, TaskManager, applicationsManager, locationManager)
			{
				RefreshCommand = RefreshCommand,
				OpenCounterCommand = OpenCounterCommand,
				OpenReconcilerCommand = OpenReconcilerCommand
			};

			// With both flags off, returning or resuming does not repopulate by itself:
			// OnAppResume runs RefreshCommand explicitly, and OnScreenResult can turn
			// PopulateOnBack back on.
			PopulateOptions.PopulateOnBack = false;
			PopulateOptions.PopulateOnResume = false;

			FeaturesConfigurationManager?.SubscribeOn(FeatureConfiguration.NavigationInCreateVendorOrder, this);
		}

		#endregion

		#region -- Overrides --

		public override string PageName => "TaskLocation";

		public TaskLocationContentViewModel TaskLocationContentViewModel { get; private set; }

		/// <summary>
		/// The content's section state is saved first so it can survive the base refresh, which
		/// repopulates the data.
		/// </summary>
		public override ICommand RefreshCommand => new ThreadSafeCommand(
		arg =>
		{
			TaskLocationContentViewModel.SaveStateOfSections();

			base.RefreshCommand?.Execute(arg);
		}, 300, false);

		private ICommand OpenCounterCommand => new ThreadSafeCommand(
		async param =>
		{
			// IsLoading stays true for the whole check-and-open sequence and is cleared in finally
			// even if a call throws; FeatureConfigurationWasUpdated skips repopulating while it is
			// true.
			IsLoading = true;
			try
			{
				// The Counter app opens with the content's LocationId whatever the parameter is; a
				// TaskModel parameter only adds an analytics event first.
				if (await ApplicationsManager.CanOpenAsync(ApplicationType.Counter).ConfigureAwait(false))
				{
					if (param is Models.TaskLocation.TaskModel taskModel)
					{
						AnalyticsService.TrackEvent(new CrossAppNavigationEvent("Task_To_Counter", taskModel.TaskName));
					}

					await ApplicationsManager.OpenAsync(ApplicationType.Counter, TaskLocationContentViewModel.LocationId, null, null).ConfigureAwait(false);
				}
				else
				{
					await ApplicationsManager.UpdateWithPromptAsync(ApplicationType.Counter).ConfigureAwait(false);
				}
			}
			finally
			{
				IsLoading = false;
			}
		}, 300, false);

		private ICommand OpenReconcilerCommand => new ThreadSafeCommand(
		async param =>
		{
			IsLoading = true;
			try
			{
				// If the parameter is not a TaskModel, isAppInstalled stays false and the flow
				// falls through to the Reconciler update prompt.
				var isAppInstalled = false;
				Models.TaskLocation.TaskModel taskModel = null;

				if (param is Models.TaskLocation.TaskModel m)
				{
					taskModel = m;
					// For a CreateVO task, availability is checked against CreateVORedesign, while
					// the open call below passes ApplicationType.Reconciler.
					var appType = taskModel.ReconcilerActionType == ReconcilerAction.CreateVO
						? ApplicationType.CreateVORedesign
						: ApplicationType.Reconciler;

					isAppInstalled = await ApplicationsManager.CanOpenAsync(appType).ConfigureAwait(false);
				}

				if (isAppInstalled && taskModel != null)
				{
					if (taskModel.ReconcilerActionType == ReconcilerAction.CreateVO)
					{
						// Missing task or vendor ids become 0 through GetValueOrDefault. When the
						// check fails, an alert appears only if TaskHelper returns a message, and
						// the list is refreshed without opening any app.
						var (result, error) = await TaskManager.CheckCreateVendorOrderAsync(taskModel.TaskId.GetValueOrDefault(), taskModel.VendorId.GetValueOrDefault(), TaskLocationContentViewModel.LocationId).ConfigureAwait(false);

						if (!result)
						{
							var (title, message) = TaskHelper.GetErrorMessage(error);

							if (message != null)
							{
								await DialogService.DisplayAlert(title, message, "OK").ConfigureAwait(false);
							}

							RefreshCommand?.Execute(null);
							return;
						}

						AnalyticsService.TrackEvent(new CrossAppNavigationEvent("Task_To_Reconciler", taskModel.TaskName));

						// The anonymous object is serialized to JSON using its property names
						// VendorId and ReconcilerActionType as keys, and is passed as the last
						// OpenAsync argument.
						var arg = new { taskModel.VendorId, taskModel.ReconcilerActionType };

						await ApplicationsManager.OpenAsync(ApplicationType.Reconciler, TaskLocationContentViewModel.LocationId, null, JsonConvert.SerializeObject(arg)).ConfigureAwait(false);
					}
					else if (taskModel.ReconcilerActionType == ReconcilerAction.ReconcileVO)
					{
						// Ok opens the Reconciler with ExtraTaskDetailId, Unavailable does
						// nothing, and any other state refreshes the list. Other ReconcilerAction
						// values do nothing here apart from toggling IsLoading.
						var state = await TaskManager.CheckVendorOrderStateAsync(taskModel.ExtraTaskDetailId.GetValueOrDefault(), TaskLocationContentViewModel.LocationId, taskModel.ExtraTaskDetailDate).ConfigureAwait(false);

						switch (state)
						{
							case VendorOrderState.Ok:
								AnalyticsService.TrackEvent(new CrossAppNavigationEvent("Task_To_Reconciler", taskModel.TaskName));

								var arg = new { taskModel.ExtraTaskDetailId, taskModel.ReconcilerActionType };

								await ApplicationsManager.OpenAsync(ApplicationType.Reconciler, TaskLocationContentViewModel.LocationId, null, JsonConvert.SerializeObject(arg)).ConfigureAwait(false);
								break;
							case VendorOrderState.Unavailable:
								break;
							default:
								RefreshCommand?.Execute(null);
								break;
						}
					}
				}
				else
				{
					await ApplicationsManager.UpdateWithPromptAsync(ApplicationType.Reconciler).ConfigureAwait(false);
				}
			}
			finally
			{
				IsLoading = false;
			}
		}, 300, false);

		public override void OnAppResume()
		{
			base.OnAppResume();

			// For resume from background state
			RefreshCommand?.Execute(this);
		}

		public override void OnDisappearing()
		{
			base.OnDisappearing();

			// Undoes the subscription made in the constructor.
			FeaturesConfigurationManager.UnsubscribeFrom(FeatureConfiguration.NavigationInCreateVendorOrder, this);
		}

		public void Prepare(TaskLocationContentViewModel.NavigationData navigationData)
		{
			TaskLocationContentViewModel.Prepare(navigationData);
		}

		public TaskLocationContentViewModel.State SaveState()
		{
			return TaskLocationContentViewModel.SaveState();
		}

		public void RestoreState(TaskLocationContentViewModel.State state)
		{
			TaskLocationContentViewModel.RestoreState(state);
		}

		public void OnScreenResult(bool result)
		{
			// For refresh when user resume this screen
			PopulateOptions.PopulateOnBack = result;
		}

		public Task OnNavigatingFromAsync()
		{
			return Task.CompletedTask;
		}

		#endregion

		#region -- IFeaturesConfigurationSubscriber implementation --

		/// <summary>
		/// Skipped while a load is running or before the first population, so it does not overlap
		/// one. It populates the content directly without setting IsLoading.
		/// </summary>
		public async void FeatureConfigurationWasUpdated(FeatureConfiguration feature)
		{
			if (!IsLoading && !IsFirstPopulate)
			{
				switch (feature)
				{
					case FeatureConfiguration.NavigationInCreateVendorOrder:
						await TaskLocationContentViewModel.PopulateDataAsync().ConfigureAwait(false);
						break;
				}
			}
		}

		#endregion

		#region -- Private helpers --

		protected override async Task PopulateDataAsync()
		{
			// IsLoading also gates FeatureConfigurationWasUpdated, so feature changes arriving
			// during this population are ignored.
			IsLoading = true;

			await TaskLocationContentViewModel.PopulateDataAsync().ConfigureAwait(false);

			IsLoading = false;
		}

		#endregion
	}
}
