/*
 * Hosts a TaskLocationContentViewModel and passes navigation data, state saving and restoring, and
 * data population to it, while supplying it with this page's refresh, Counter and Reconciler
 * commands. When one of those commands runs, it checks whether the target app can be opened, opens
 * it for the content's location id, or otherwise prompts for an update. Automatic population on
 * back and resume is switched off; an accepted screen result or an app resume brings the data back
 * instead. A feature-configuration subscription made at construction re-populates the content when
 * the create-vendor-order navigation feature changes, and the page unsubscribes when it
 * disappears.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;
using Common.Analytics;
using Common.Enums;
using Common.Infrastructure;
using Common.Infrastructure.Interfaces;
using Common.Managers.Interfaces;
using Common.UI.Infrastructure.CrossAppNavigation.Interfaces;
using Common.UI.Infrastructure.PageRestore;
using Common.UI.Infrastructure.PageRestore.Interfaces;
using Common.UI.Interfaces.Managers;
using RealTime.Analytics;
using RealTime.Enums;
using RealTime.Managers;
using RealTime.Models.TaskLocation;
using RealTime.ViewModels;
using Newtonsoft.Json;
using RealTime.Helpers;

namespace RealTime.ViewModels.TaskLocation
{
	[AnalyticsPage("TaskLocation")]
	public class TaskLocationViewModel : BasePageViewModel, INavigateToViewModel<TaskLocationContentViewModel.NavigationData>, IRestorable<TaskLocationContentViewModel.State>, IAcceptsResult<bool>, IFeaturesConfigurationSubscriber
	{
		#region -------------- Constructors -------------

		public TaskLocationViewModel(INavigationService navigationService,
									 IDialogService dialogService,
									 TaskManager taskManager,
									 IApplicationsManager applicationsManager,
									 IFeaturesConfigurationManager featuresConfigurationManager,
									 ILocationManager locationManager)
			: base(navigationService, dialogService)
		{
			TaskManager = taskManager;
			ApplicationsManager = applicationsManager;
			FeaturesConfigurationManager = featuresConfigurationManager;

			PageTitle = MobileResources.TaskListPageTitle;
			
			// Each command getter builds a new ThreadSafeCommand, so the content keeps its own
			// instances. RefreshCommand resolves to this class's override, so a refresh from the
			// content also saves the section state first.
			TaskLocationContentViewModel = new TaskLocationContentViewModel(NavigationService, TaskManager, applicationsManager, locationManager)
			{
				RefreshCommand = RefreshCommand,
				OpenCounterCommand = OpenCounterCommand,
                OpenReconcilerCommand = OpenReconcilerCommand
			};

			// With both flags off, population after back navigation happens only if OnScreenResult
			// sets it again. On resume, OnAppResume triggers a refresh directly.
			PopulateOptions.PopulateOnBack = false;
			PopulateOptions.PopulateOnResume = false;

            // The callback is FeatureConfigurationWasUpdated, and the subscription is removed in
            // OnDisappearing.
            FeaturesConfigurationManager?.SubscribeOn(FeatureConfiguration.NavigationInCreateVendorOrder, this);
        }

		#endregion

		#region -------------- Properties -------------

		public override string PageName => "TaskLocation";

		public TaskLocationContentViewModel TaskLocationContentViewModel { get; private set; }

		public override ICommand RefreshCommand
        {
			get
			{
				// Section state is stored before the base refresh runs, so the refresh happens
				// with the sections' current state already saved.
				return new ThreadSafeCommand(arg =>
				{
					TaskLocationContentViewModel.SaveStateOfSections();
					base.RefreshCommand?.Execute(arg);
				}, 300, false);
			}
		}

		protected TaskManager TaskManager { get; }

		protected IApplicationsManager ApplicationsManager { get; }

		protected IFeaturesConfigurationManager FeaturesConfigurationManager { get; }

        private ICommand OpenCounterCommand
		{
			get
			{
				return new ThreadSafeCommand(async (param) =>
				{
					IsLoading = true;

					try
					{
						// If Counter can't be opened, the code skips the analytics and the open
						// step and goes to the update prompt.
						var isCounterAccessible = await ApplicationsManager.CanOpenAsync(ApplicationType.Counter).ConfigureAwait(false);
						if (isCounterAccessible)
						{
							var taskModel = param as TaskModel;
							// Analytics is tracked only for a TaskModel parameter, but the open
							// step does not depend on it.
							if (taskModel != null)
							{
								AnalyticsService.TrackEvent(new CrossAppNavigationEvent("Task_To_Counter", taskModel.TaskName));
							}

							await ApplicationsManager.OpenAsync(ApplicationType.Counter, TaskLocationContentViewModel.LocationId).ConfigureAwait(false);
							return;
						}

						await ApplicationsManager.UpdateWithPromptAsync(ApplicationType.Counter).ConfigureAwait(false);
					}
					finally
					{
						// Runs on every exit, including the early return and exceptions, so the
						// loading flag never stays set by this command.
						IsLoading = false;
					}
				}, 300, false);
			}
		}

		private ICommand OpenReconcilerCommand
		{
			get
			{
				return new ThreadSafeCommand(async (param) =>
				{
					IsLoading = true;

					try
					{
						var isAppOpened = false;
						TaskModel taskModel = null;

						if (param is TaskModel taskModelParam)
						{
							taskModel = taskModelParam;
							// CreateVO actions check the CreateVO app and every other action
							// checks Reconciler. The else branch below still prompts about
							// Reconciler in either case.
							var appType = taskModel.ReconcilerActionType == ReconcilerAction.CreateVO
								? ApplicationType.CreateVO
								: ApplicationType.Reconciler;
							isAppOpened = await ApplicationsManager.CanOpenAsync(appType).ConfigureAwait(false);
						}

						if (isAppOpened && taskModel != null)
						{
							if (taskModel.ReconcilerActionType == ReconcilerAction.CreateVO)
							{
								// A null task or vendor id is sent as 0 through GetValueOrDefault.
								var (isAvailable, errorCode) = await TaskManager.CheckCreateVendorOrderAsync(taskModel.TaskId.GetValueOrDefault(),
																											 taskModel.VendorId.GetValueOrDefault(),
																											 TaskLocationContentViewModel.LocationId)
																								.ConfigureAwait(false);
								if (!isAvailable)
								{
									// An alert appears only when a message is found for the error
									// code. The refresh and return happen either way, so the app
									// is not opened.
									var (title, message) = TaskHelper.GetErrorMessage(errorCode);
									if (message != null)
									{
										await DialogService.DisplayAlert(title, message, "OK").ConfigureAwait(false);
									}

                                    RefreshCommand?.Execute(null);
									return;
								}

								AnalyticsService.TrackEvent(new CrossAppNavigationEvent("Task_To_Reconciler", taskModel.TaskName));
								// The anonymous object is serialized to JSON and passed as the
								// final OpenAsync argument. Even for CreateVO, the app opened is
								// Reconciler.
								var openParams = new
								{
									VendorId = taskModel.VendorId,
									ReconcilerAction = taskModel.ReconcilerActionType
								};

								var str = JsonConvert.SerializeObject(openParams);
								await ApplicationsManager.OpenAsync(ApplicationType.Reconciler, TaskLocationContentViewModel.LocationId, null, str).ConfigureAwait(false);
							}
							else if (taskModel.ReconcilerActionType == ReconcilerAction.ReconcileVO)
							{
								// Unlike the other awaits, ConfigureAwait(true) resumes on the
								// captured context before the state is checked.
								var vendorOrderState = await TaskManager.CheckVendorOrderStateAsync(taskModel.ExtraTaskDetailId.GetValueOrDefault(),
                                                                              TaskLocationContentViewModel.LocationId,
                                                                              taskModel.ExtraTaskDetailDate).ConfigureAwait(true);

								// Ok opens Reconciler and Unavailable does nothing. Any other
								// state only refreshes the list.
								if (vendorOrderState == VendorOrderState.Ok)
								{
									AnalyticsService.TrackEvent(new CrossAppNavigationEvent("Task_To_Reconciler", taskModel.TaskName));
									var openParams = new
									{
										VendorOrderId = taskModel.ExtraTaskDetailId,
                                        ReconcilerAction = taskModel.ReconcilerActionType
									};

									var str = JsonConvert.SerializeObject(openParams);
									await ApplicationsManager.OpenAsync(ApplicationType.Reconciler, TaskLocationContentViewModel.LocationId, null, str)
                                                             .ConfigureAwait(false);
								}
								else if (vendorOrderState != VendorOrderState.Unavailable)
								{
                                    RefreshCommand?.Execute(null);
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
			}
		}

        #endregion

        #region -------------- Methods ---------------

        public override void OnAppResume()
        {
            base.OnAppResume();

            // Because population on resume is disabled, this refresh is the only reload on resume,
            // and it also saves the section state.
            RefreshCommand?.Execute(this);
        }

        public override void OnDisappearing()
        {
			base.OnDisappearing();

            // This undoes the constructor subscription, so feature updates stop reaching the page
            // after it disappears.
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
			// True makes the next back navigation re-populate, and false leaves it off.
			PopulateOptions.PopulateOnBack = result;
		}

		protected override async Task PopulateDataAsync()
        {
			// FeatureConfigurationWasUpdated reads IsLoading to skip its own reload while a
			// population is under way.
			IsLoading = true;

            await TaskLocationContentViewModel.PopulateDataAsync().ConfigureAwait(false);
        }

        /// <summary>
        /// The method is async void, so exceptions from the reload are not returned to the caller.
        /// It reloads only after the first populate, when nothing is loading, and only for the
        /// subscribed feature.
        /// </summary>
        public async void FeatureConfigurationWasUpdated(FeatureConfiguration feature)
        {
            if (!IsLoading && !IsFirstPopulate && feature == FeatureConfiguration.NavigationInCreateVendorOrder)
            {
                await TaskLocationContentViewModel.PopulateDataAsync().ConfigureAwait(false);
            }
        }

        #endregion
    }
}
