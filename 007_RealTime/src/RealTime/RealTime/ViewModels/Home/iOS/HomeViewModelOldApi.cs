/*
 * Home dashboard view model that loads metric statistics in the background, exposes them as
 * MetricModels and keeps a snapshot of the list for edit mode. Apply and discard commands assigned
 * from outside are wrapped, so the edited or snapshotted list is saved and the view refreshed
 * before the assigned command runs. SaveDashboard and ResetToDefaultDashboard clear the snapshot,
 * so the next PopulateData takes a fresh one.
 */
using Common.Analytics;
using Common.Attributes;
using Common.Infrastructure;
using Common.Infrastructure.DataServices.Interfaces;
using Common.Infrastructure.Interfaces;
using Core.Extensions;
using RealTime.DB.Models;
using RealTime.Managers;
using RealTime.Providers.Interfaces;
using RealTime.ViewModels.DrillDown2;
using RealTime.ViewModels.DrillDownBase;
using RealTime.ViewModels.EditMetrics;
using RealTime.ViewModels.Home.Master;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace RealTime.ViewModels.Home.iOS
{
    [Home]
    [Detail(typeof(HomeMasterViewModel))]
    public class HomeViewModelOldApi : HomeViewModel
    {
        #region constructors

        public HomeViewModelOldApi(
            INavigationService navigationService,
            IDialogService dialogService,
            ISettingsService settingsService,
            MetricManager metricManager,
            HierarchyManager hierarchyManager,
            ITabNavigationModelsProvider tabNavigationModelsProvider)
            : base(navigationService, dialogService, settingsService, metricManager, hierarchyManager, tabNavigationModelsProvider)
        {
        }

        #endregion // constructors

        #region fields

        /// <summary>
        /// Clone of MetricModels taken when the list is first populated after being null; apply and
        /// discard write it back to undo edits made since then.
        /// </summary>
        private List<HomeMetricModel> _metricInitialModels;

        #endregion

        #region methods

        /// <summary>
        /// Runs on a thread-pool task and returns before loading finishes; the finally block runs
        /// whether loading succeeded or threw.
        /// </summary>
        protected override void PopulateData() =>
            Task.Run(async () =>
            {
                var isLoaded = false;
                try
                {
                    IsLoading = true;

                    if (IsFirstLoad)
                    {
                        // Statistics are fetched only on the first load; later refreshes read what
                        // MetricManager already holds.
                        await MetricManager
                              .LoadStatisticsAsync(AppSettings.Instance.CurrentLocation.Key,
                                                   AppSettings.Instance.DateForMetrics, true)
                              .ConfigureAwait(false);
                    }

                    // True when the current user has no invisible metrics left to add.
                    AppSettings.Instance.IsAllMetricsAdded = MetricManager.GetInvisibleMetricsForCurrentUser().Any() == false;
                    MetricModels =
                        MetricManager.GetHomeStatisticsForLocation(AppSettings.Instance.CurrentLocation.Key);

                    // Keeps an existing snapshot across refreshes, so discard still restores the
                    // state from before editing began.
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
                        // Set only after a successful load, so a failed first load fetches the
                        // statistics again on the next call.
                        IsFirstLoad = false;
                    }
                    IsDateHidden = false;
                }
            });

        #endregion

        #region Commands

        private ICommand _applyChangesCommand;
        public override ICommand ApplyChangesCommand
        {
            get => _applyChangesCommand;
            // The assigned command is not stored; the getter returns a wrapper that saves and
            // refreshes first and then runs the assigned command.
            set
            {
                var storedCommand = value;
                _applyChangesCommand =
                    new ThreadSafeCommand(async () =>
                    {
                        IsLoading = true;
                        // A non-empty list is saved in its current order. An empty list asks the
                        // user through the popup: confirming resets to the default dashboard,
                        // declining saves the snapshot back. If no popup delegate is set, nothing
                        // is saved.
                        if (MetricModels.Any())
                        {
                            await SaveDashboard(MetricModels).ConfigureAwait(false);

                        }
                        else if (ShowRemoveAllMetricsPopupAsync != null)
                        {
                            if (await ShowRemoveAllMetricsPopupAsync().ConfigureAwait(false))
                            {
                                ResetToDefaultDashboard();
                            }
                            else
                            {
                                await SaveDashboard(_metricInitialModels).ConfigureAwait(false);
                            }
                        }

                        // Refresh and the assigned command run in every branch, after any save has
                        // finished.
                        RefreshCommand?.Execute(null);
                        storedCommand.Execute(null);
                    });
                OnPropertyChanged(nameof(ApplyChangesCommand));
            }
        }

        private ICommand _discardChangesCommand;
        public override ICommand DiscardChangesCommand
        {
            get => _discardChangesCommand;
            set
            {
                var storedCommand = value;
                _discardChangesCommand =
                    new ThreadSafeCommand(async () =>
                    {
                        // Restores the snapshot taken when the data was populated, undoing edits
                        // made in edit mode.
                        await SaveDashboard(_metricInitialModels).ConfigureAwait(false);
                        RefreshCommand?.Execute(null);
                        storedCommand.Execute(null);
                    });
                OnPropertyChanged(nameof(DiscardChangesCommand));
            }
        }

        private ICommand _tapMetricCommand;
        public override ICommand TapMetricCommand =>
            _tapMetricCommand ?? (_tapMetricCommand =
                                     new ThreadSafeCommand(async (args) =>
                                     {
                                         // The argument must be a boxed int, the metric's index;
                                         // it selects the metric type and is passed to the
                                         // drill-down page.
                                         var index = (int)args;
                                         // Taps are ignored while editing, so reordering does not
                                         // navigate.
                                         if (!EditModeEnabled)
                                         {
                                             AppSettings.Instance.CurrentMetricType =
                                                 MetricManager.GetMetricType(index);
                                             AppSettings.Instance.SelectedMetricLocation =
                                                 AppSettings.Instance.CurrentLocation;
                                             await NavigationService.PushAsync<DD2ViewModel, DDBaseViewModel.NavigationData>(
                                                                        new DDBaseViewModel.NavigationData(index))
                                                                    .ConfigureAwait(false);
                                         }
                                     }));

        private ICommand _addMetricCommand;
        public override ICommand AddMetricCommand =>
            _addMetricCommand ?? (_addMetricCommand =
                                     new ThreadSafeCommand(async () =>
                                     {
                                         // Saves before opening the metrics editor, which receives
                                         // the current number of metrics.
                                         await SaveDashboard(true).ConfigureAwait(false);
                                         await NavigationService
                                               .PushAsync<EditMetricsViewModel, EditMetricsViewModel.NavigationData>(
                                                   new EditMetricsViewModel.NavigationData(MetricModels.Count))
                                               .ConfigureAwait(false);
                                     }));

        #endregion

        #region private methods

        private async Task SaveDashboard(IList<HomeMetricModel> metrics)
        {
            // On iOS each metric's OrderNumber is rewritten to its list position; for example
            // three metrics in displayed order get 0, 1 and 2.
            if (Device.RuntimePlatform == Device.iOS)
            {
                for (var i = 0; i < metrics.Count; i++)
                {
                    metrics[i].OrderNumber = i;
                }
            }
            await MetricManager.UpdateHomeMetrics(metrics, false).ConfigureAwait(false);
            // Clearing the snapshot makes the next PopulateData take a new one from the saved
            // state.
            _metricInitialModels = null;
        }

        private void ResetToDefaultDashboard()
        {
            // Resets the current user's dashboard, then drops the snapshot, which no longer
            // matches the saved metrics.
            MetricManager.ResetToDefaultDashboard(AppSettings.Instance.CurrentUser.Key);
            _metricInitialModels = null;
        }

        #endregion
    }
}
