/*
 * Extends the Android home carousel with an edit flow that can be committed or rolled back.
 * PopulateData loads metrics on a background task and, whenever no snapshot is held, stores a
 * cloned copy of them in _metricInitialModels. The apply and discard commands wrap whatever
 * command is assigned to them. They first save either the edited list or that snapshot through
 * MetricManager.UpdateHomeMetrics, run RefreshCommand, and then run the assigned command. Each
 * save or reset clears the snapshot, so the next load captures a fresh one.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Common.Attributes;
using Common.Infrastructure;
using Common.Infrastructure.DataServices.Interfaces;
using Common.Infrastructure.Interfaces;
using Core.Extensions;
using RealTime.Managers;
using RealTime.Providers.Interfaces;
using RealTime.ViewModels.DrillDown2;
using RealTime.ViewModels.DrillDownBase;
using RealTime.ViewModels.EditMetrics;
using RealTime.ViewModels.Home.Master;
using Xamarin.Forms;

namespace RealTime.ViewModels.Home.Android
{
    [Home, Detail(typeof(HomeMasterViewModel))]
	public class HomeViewModelOldApi : HomeViewModel
	{
		/// <summary>
		/// Baseline copy of the metrics, used to roll back edits. It is null after any save or
		/// reset and is refilled on the next PopulateData.
		/// </summary>
		private List<HomeMetricModel> _metricInitialModels;
		private ICommand _applyChangesCommand;
		private ICommand _discardChangesCommand;
		private ICommand _tapMetricCommand;
		private ICommand _addMetricCommand;
		
		public HomeViewModelOldApi(INavigationService navigationService, IDialogService dialogService, ISettingsService settingsService, MetricManager metricService, HierarchyManager hierarchyManager, ITabNavigationModelsProvider tabNavigationModelsProvider)
		        : base(navigationService, dialogService, settingsService, metricService, hierarchyManager, tabNavigationModelsProvider)
		{
		}
		
		/// <summary>
        /// Populates data in view model.
        /// </summary>
        protected override void PopulateData()
        {
            // Runs off the calling thread. The finally block clears IsLoading and shows the date
            // even if loading throws, while IsFirstLoad is only cleared after a successful load.
            Task.Run(async () =>
            {
                var isLoaded = false;
                try
                {
                    IsLoading = true;

                    // Statistics are fetched from the manager only on the first load; later loads
                    // skip this call.
                    if (IsFirstLoad)
                    {
                        await MetricManager.LoadStatisticsAsync(AppSettings.Instance.CurrentLocation.Key,
                            AppSettings.Instance.DateForMetrics, true, false).ConfigureAwait(false);
                    }

	                // All metrics count as added when the user has no hidden metrics left.
	                AppSettings.Instance.IsAllMetricsAdded = !MetricManager.GetInvisibleMetricsForCurrentUser().Any();
	                MetricModels = MetricManager.GetHomeStatisticsForLocation(AppSettings.Instance.CurrentLocation.Key);

                    // An existing snapshot is kept, so repeated loads during an edit do not
                    // overwrite the baseline.
                    _metricInitialModels = _metricInitialModels ?? MetricModels.Clone().ToList();
                    isLoaded = true;
                }
                finally
                {
                    OnDataPopulated();
                    SelectedDate = AppSettings.Instance.DateForMetrics;
                    IsLoading = false;
                    if (isLoaded)
                    {
                        IsFirstLoad = false;
                    }
                    IsDateHidden = false;
                }
            });
        }

		/// <summary>
		/// Gets or sets command that applies changes made in edit mode.
		/// </summary>
		/// <value>Apply changes command.</value>
		public override ICommand ApplyChangesCommand
		{
			get { return _applyChangesCommand; }

			set
			{
				// The assigned command is not exposed directly. It is held here and run last,
				// after saving and refreshing.
				var logicCommand = value;

				_applyChangesCommand = new ThreadSafeCommand(async () =>
				                        {
					                        IsLoading = true;
					                        // With an empty list the user is asked whether to
					                        // remove all metrics. Yes resets to the default
					                        // dashboard, and no saves the snapshot back. If no
					                        // popup is set, nothing is saved.
					                        if (MetricModels.Any())
					                        {
						                        await SaveDashboard(MetricModels).ConfigureAwait(false);
					                        }
					                        else
					                        {
						                        if (ShowRemoveAllMetricsPopupAsync != null)
						                        {
							                        var result = await ShowRemoveAllMetricsPopupAsync.Invoke().ConfigureAwait(false);
							                        if (result)
							                        {
								                        ResetToDefaultDashboard();
							                        }
							                        else
							                        {
								                        await SaveDashboard(_metricInitialModels).ConfigureAwait(false);
							                        }
						                        }
					                        }

					                        RefreshCommand?.Execute(null);
					                        logicCommand.Execute(null);
				                        }, 300);

				OnPropertyChanged(nameof(ApplyChangesCommand));
			}
		}

		/// <summary>
		/// Discards changes made in edit mode.
		/// </summary>
		/// <value>Discard changes command.</value>
		public override ICommand DiscardChangesCommand
		{
			get { return _discardChangesCommand; }

			set
			{
				var logicCommand = value;

				// Discarding always writes the snapshot back before refreshing and running the
				// assigned command.
				_discardChangesCommand = new ThreadSafeCommand(async () =>
				                              {
					                              await SaveDashboard(_metricInitialModels).ConfigureAwait(false);
					                              RefreshCommand?.Execute(null);
					                              logicCommand.Execute(null);
				                              }, 300);

				OnPropertyChanged(nameof(DiscardChangesCommand));
			}
		}

		/// <summary>
		/// Gets command that is executed when metric has been tapped.
		/// </summary>
		/// <value>Tap metric command.</value>
		public override ICommand TapMetricCommand
		{
			get
			{
				return _tapMetricCommand ?? (_tapMetricCommand = new ThreadSafeCommand(async args =>
				{
					var metricId = (int)args;
					// In edit mode taps do nothing. Otherwise the metric type and location are
					// stored in AppSettings before the drill-down page opens for this metric id.
					if (!EditModeEnabled)
					{
						AppSettings.Instance.CurrentMetricType = MetricManager.GetMetricType(metricId);
						AppSettings.Instance.SelectedMetricLocation = AppSettings.Instance.CurrentLocation;

						await NavigationService.PushAsync<DD2ViewModel, DDBaseViewModel.NavigationData>(new DDBaseViewModel.NavigationData(metricId)).ConfigureAwait(false);
					}

				}, 300));
			}
		}

		/// <summary>
		/// Gets command that is executed when add metric button is tapped.
		/// </summary>
		/// <value>Add metric command.</value>
		public override ICommand AddMetricCommand
		{
			get
			{
				// Saves first, then opens the edit screen with the current metric count as the
				// position from which new metrics are placed.
				return _addMetricCommand ?? (_addMetricCommand = new ThreadSafeCommand(async () =>
				                                                {
					                                                await SaveDashboard(true).ConfigureAwait(false);
					                                                await NavigationService.PushAsync<EditMetricsViewModel, EditMetricsViewModel.NavigationData>(new EditMetricsViewModel.NavigationData(MetricModels.Count)).ConfigureAwait(false);
				                                                }));
			}
		}

		private async Task SaveDashboard(IList<HomeMetricModel> metrics)
		{
			// On iOS, order numbers are rewritten to the list positions before saving. Example:
			// orders 0, 2, 5 become 0, 1, 2.
			if (Device.RuntimePlatform == Device.iOS)
			{
				for (int i = 0; i < metrics.Count; i++)
				{
					metrics[i].OrderNumber = i;
				}
			}

			await MetricManager.UpdateHomeMetrics(metrics, true).ConfigureAwait(false);
			// Clearing the snapshot makes the next PopulateData capture the saved state as the new
			// baseline.
			_metricInitialModels = null;
		}

		private void ResetToDefaultDashboard()
		{
			// Resets the dashboard for the current user and, like a save, drops the snapshot.
			MetricManager.ResetToDefaultDashboard(AppSettings.Instance.CurrentUser.Key);
			_metricInitialModels = null;
		}
	}
}
