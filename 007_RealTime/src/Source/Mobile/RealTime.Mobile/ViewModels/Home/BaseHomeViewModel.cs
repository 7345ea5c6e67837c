/*
 * Drives the home screen of metric tiles, either for the current location or for a consolidated
 * hierarchy node, with view, edit and detailed modes whose flags live in AppSettings.Instance.
 * PopulateDataAsync picks the single-location or consolidated path, assigns MetricModels, then
 * raises change notifications and may push state to a connected wearable. Entering edit mode
 * snapshots the list so DiscardChangesCommand can roll it back. ApplyChangesCommand and the
 * per-tile commands persist the list through SaveDashboard. SaveState and RestoreState carry the
 * snapshot, page index and change flag across page recreation.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Common.Analytics;
using Common.Enums;
using Common.Helpers;
using Common.Infrastructure;
using Common.Infrastructure.DataServices.Interfaces;
using Common.Infrastructure.Extensions;
using Common.Infrastructure.Interfaces;
using Common.UI.CustomControls.ColorPicker.Abstract;
using Common.UI.Infrastructure.PageRestore;
using Common.UI.Infrastructure.PageRestore.Interfaces;
using Core.Extensions;
using RealTime.Analytics;
using RealTime.DB.Models;
using RealTime.Infrastructure.Extensions;
using RealTime.Managers;
using RealTime.Providers.Interfaces;
using RealTime.Resources;
using RealTime.ViewModels.ChooseNode;
using RealTime.ViewModels.DrillDown1;
using RealTime.ViewModels.DrillDown2;
using RealTime.ViewModels.DrillDownBase;
using RealTime.ViewModels.EditMetrics;
using RealTime.Wearable;
using Xamarin.Forms;

namespace RealTime.ViewModels.Home
{
    /// <summary>
    /// Receives child-screen results through OnScreenResult (IAcceptsResult&lt;bool&gt;) and
    /// survives page recreation through SaveState/RestoreState with the nested State type
    /// (IRestorable).
    /// </summary>
    public class BaseHomeViewModel : BaseDetailPageViewModel, IAcceptsResult<bool>, IRestorable<BaseHomeViewModel.State>
    {
        protected ISettingsService SettingsService { get; }

        protected MetricManager MetricManager { get; }

        protected HierarchyManager HierarchyManager { get; }

        /// <summary>
        /// Resolved only on iOS and null on other platforms, so every use goes through the
        /// null-conditional operator.
        /// </summary>
        protected IWearableCommunicationService WearableCommunicationService { get; }

        private ICommand _removeMetricCommand;
        private DateTime _selectedDate;

        private IList<HomeMetricModel> _metricModels;
        private ICommand _onDateSelectedCommand;
        private ICommand _discardChangesCommand;
        private ICommand _applyChangesCommand;
        private ICommand _tapMetricCommand;
        private ICommand _addMetricCommand;
        private ICommand _changeColorCommand;
        private ICommand _longPressMetricCommand;
        private ICommand _consolidationModeCommand;
        private ICommand _singleModeCommand;
        private ICommand _chooseNodeCommand;
        private IColorPickerService _colorService;
        private bool _hasChanges;
        private bool _isAppeared;
        private string _updateDoneForLocationName;
        /// <summary>
        /// Filled only by RestoreState on iOS; PopulateDataAsync copies it into CurrentPageIndex
        /// after the new models are assigned.
        /// </summary>
        private int? _restoredPageIndex;
        /// <summary>
        /// Edit-mode snapshot of MetricModels, taken when edit mode is switched on and set to null
        /// when it is switched off; DiscardChangesCommand restores it.
        /// </summary>
        private IList<HomeMetricModel> _unChangedMetricModels;

        public BaseHomeViewModel(
            INavigationService navigationService,
            IDialogService dialogService,
            ISettingsService settingsService,
            MetricManager metricManager,
            HierarchyManager hierarchyManager,
            ITabNavigationModelsProvider tabNavigationModelsProvider)
            : base(navigationService, dialogService, tabNavigationModelsProvider)
        {
            SettingsService = settingsService;
            MetricManager = metricManager;
            HierarchyManager = hierarchyManager;

            if (Device.RuntimePlatform == Device.iOS)
            {
                WearableCommunicationService = DependencyService.Get<IWearableCommunicationService>();
            }

            SelectedDate = AppSettings.Instance.DateForMetrics;

            // The picker service is resolved and given the user colour options on the main thread,
            // so the field stays null until that queued action runs; ChangeColorCommand calls it
            // directly.
            Device.BeginInvokeOnMainThread(() =>
            {
                _colorService = DependencyService.Get<IColorPickerService>();
                _colorService?.SetColorOptions(AppResources.Colors.UserAvailableColors);
            });

            PeriodicalActionsHelper.CheckOsCompatibilityAsync(DialogService);
            PopulateOptions.PopulateOnResume = false;
        }

        /// <summary>
        /// Raises the notification without replacing the list, so bindings re-read the same
        /// MetricModels instance.
        /// </summary>
        protected virtual void RefreshMetricsList() => OnPropertyChanged(nameof(MetricModels));

        public int? CurrentPageIndex { get; set; }

        public virtual IList<HomeMetricModel> MetricModels
        {
            get => _metricModels;
            set
            {
                _metricModels = value;
                OnPropertyChanged(nameof(MetricModels));
            }
        }

        public bool IsDetailedMode
        {
            // Detailed mode reads as false in consolidation mode even when the stored setting is
            // true.
            get => AppSettings.Instance.IsDetailedModeEnabledOnHomePage && !IsConsolidationMode;
            set
            {
                AppSettings.Instance.IsDetailedModeEnabledOnHomePage = value;
                OnPropertyChanged(nameof(IsDetailedMode));
                // GridSize is derived from IsDetailedMode, so both notifications are raised
                // together.
                OnPropertyChanged(nameof(GridSize));

                if (Device.RuntimePlatform == Device.Android)
                {
                    RefreshMetricsList();
                }
            }
        }

        public (int, int) GridSize
        {
            // Detailed mode yields one of two sizes chosen per device by
            // DeviceExtensions.OnDevice; compact mode is always (5, 2).
            get => IsDetailedMode
                ? DeviceExtensions.OnDevice((3, 1), (4, 2))
                : (5, 2);
        }

        public virtual DateTime SelectedDate
        {
            get => _selectedDate;
            set
            {
                _selectedDate = value;
                OnPropertyChanged(nameof(SelectedDate));
            }
        }

        /// <summary>
        /// Single mode shows the current location's name; consolidated mode appends the node name
        /// in brackets, e.g. node "North" gives ConsolidatedViewOptionName + " (North)".
        /// PopulateDataAsync compares this value to detect a location change.
        /// </summary>
        public virtual string LocationName =>
            !IsConsolidationMode
                ? AppSettings.Instance.CurrentLocation.Value
                : MobileResources.ConsolidatedViewOptionName + " (" + AppSettings.Instance.SelectedNode.Value + ")";

        public bool HasChanges
        {
            get => _hasChanges;
            set => SetProperty(ref _hasChanges, value);
        }

        public virtual bool EditModeEnabled
        {
            get => AppSettings.Instance.IsEditModeEnabledOnHomePage;
            set
            {
                AppSettings.Instance.IsEditModeEnabledOnHomePage = value;
                
                // Switching edit mode on stores a cloned list of the current models and clears
                // HasChanges; a null MetricModels leaves the snapshot null, so discarding then
                // keeps the live list.
                if (value)
                {
                    _unChangedMetricModels = MetricModels?.Clone()?.ToList();
                    HasChanges = false;
                }
                else
                {
                    _unChangedMetricModels = null;
                }

                // IsBottomMenuVisible depends on EditModeEnabled.
                OnPropertyChanged(nameof(IsBottomMenuVisible));
                OnPropertyChanged(nameof(EditModeEnabled));
            }
        }

        public bool EditDateEnabled => true;

        public bool IsConsolidationMode => AppSettings.Instance.IsConsolidatedView;

        public string LastRefreshTimeString => $"{MobileResources.RefreshedAtLabel}{Environment.NewLine} {DateTime.Now:t}";

        public Func<Task<bool>> ShowRemoveAllMetricsPopupAsync { get; set; }

        /// <summary>
        /// Hidden in edit mode and whenever there is only one navigation tab.
        /// </summary>
        public bool IsBottomMenuVisible => NavigationTabs.Count > 1 && !EditModeEnabled;

        public bool IsDateHidden
        {
            get => AppSettings.Instance.IsDetailedStatisticWithFreezingDate;
            set
            {
                AppSettings.Instance.IsDetailedStatisticWithFreezingDate = value;
                OnPropertyChanged(nameof(IsDateHidden));
            }
        }

        /// <summary>
        /// A new command is built on every read. Setting IsFirstLoad makes PopulateDataAsync do a
        /// full reload; the event name is "RefreshMetricsIcon" when a parameter is passed and
        /// "RefreshMetrics" otherwise.
        /// </summary>
        public override ICommand RefreshCommand => new ThreadSafeCommand(arg =>
        {
            IsFirstLoad = true;
            base.RefreshCommand?.Execute(arg);
            AnalyticsService.TrackEvent(new ButtonPressedEvent("RefreshMetrics" + (arg != null ? "Icon" : string.Empty)));
        });

        public virtual ICommand OnDateSelectedCommand
        {
            get => _onDateSelectedCommand;
            set
            {
                _onDateSelectedCommand = value;
                OnPropertyChanged(nameof(OnDateSelectedCommand));
            }
        }

        /// <summary>
        /// The getter does not return the assigned command: the setter wraps it so that the
        /// snapshot is restored first, the assigned command runs, and a full reload follows through
        /// base.RefreshCommand, which skips this class's analytics event.
        /// </summary>
        public virtual ICommand DiscardChangesCommand
        {
            get => _discardChangesCommand;
            set
            {
                var discardChangesCommand = value;
                _discardChangesCommand = new ThreadSafeCommand(() =>
                {
                    if (_unChangedMetricModels != null)
                    {
                        MetricModels = _unChangedMetricModels;
                    }

                    discardChangesCommand.Execute(null);
                    IsFirstLoad = true;
                    base.RefreshCommand?.Execute(null);
                });
                OnPropertyChanged(nameof(DiscardChangesCommand));
            }
        }

        /// <summary>
        /// Like DiscardChangesCommand, the assigned command is wrapped and only runs after a
        /// successful save.
        /// </summary>
        public virtual ICommand ApplyChangesCommand
        {
            get => _applyChangesCommand;
            set
            {
                var applyChangesCommand = value;
                _applyChangesCommand = new ThreadSafeCommand(async () =>
                {
                    var isNeedToSave = true;
                    var success = true;

                    // The confirmation is asked only when the list is empty and the popup delegate
                    // is set, which happens only while the page is shown. Answering "No" skips the
                    // save but leaves success true, so the assigned command and the refresh still
                    // run.
                    if (MetricModels.Count == 0 && ShowRemoveAllMetricsPopupAsync != null)
                    {
                        isNeedToSave = await ShowRemoveAllMetricsPopupAsync().ConfigureAwait(false);
                    }

                    if (isNeedToSave)
                    {
                        IsLoading = true;

                        // Saves to the server side (locally = false) on a worker thread. On
                        // failure loading is cleared, the warning is shown, and the assigned
                        // command does not run.
                        success = await Task.Run(() => SaveDashboard(false)).ConfigureAwait(false);
                    }

                    if (success)
                    {
                        IsFirstLoad = true;
                        AppSettings.Instance.WearableAppSettings.NeedToReload = true;
                        applyChangesCommand.Execute(null);
                        base.RefreshCommand?.Execute(null);
                        OnPropertyChanged(nameof(IsBottomMenuVisible));
                    }
                    else
                    {
                        IsLoading = false;
                        await ShowErrorMessagePopup().ConfigureAwait(false);
                    }
                });
                OnPropertyChanged(nameof(ApplyChangesCommand));
            }
        }

        /// <summary>
        /// The parameter is the metric id as a boxed int. Taps do nothing in edit mode; otherwise
        /// consolidation mode opens DD1 and single mode opens DD2 after copying the current
        /// location into SelectedMetricLocation.
        /// </summary>
        public virtual ICommand TapMetricCommand => _tapMetricCommand ?? (_tapMetricCommand = new ThreadSafeCommand(async args =>
        {
            var metricId = (int)args;

            if (!EditModeEnabled)
            {
                AppSettings.Instance.CurrentMetricType = MetricManager.GetMetricType(metricId);

                if (IsConsolidationMode)
                {
                    await NavigationService.PushAsync<DD1ViewModel, DDBaseViewModel.NavigationData>(new DDBaseViewModel.NavigationData(metricId)).ConfigureAwait(false);
                }
                else
                {
                    AppSettings.Instance.SelectedMetricLocation = AppSettings.Instance.CurrentLocation;
                    await NavigationService.PushAsync<DD2ViewModel, DDBaseViewModel.NavigationData>(new DDBaseViewModel.NavigationData(metricId)).ConfigureAwait(false);
                }
            }
        }));

        /// <summary>
        /// In single mode an id that is non-zero and visible for the user opens DD2 and is tracked.
        /// Any other id, including 0, opens the metric editor. In consolidation mode only edit mode
        /// reacts, by opening the editor.
        /// </summary>
        public virtual ICommand LongPressMetricCommand => _longPressMetricCommand ?? (_longPressMetricCommand = new ThreadSafeCommand(async args => 
        {
            if (!IsConsolidationMode)
            {
                var metricId = (int)args;
                var availableMetricIds = MetricManager.GetVisibleMetricsForCurrentUser()?.Select(s => s.Id).ToList();

                if (metricId != 0 && availableMetricIds != null && availableMetricIds.Contains(metricId))
                {
                    AppSettings.Instance.CurrentMetricType = MetricManager.GetMetricType(metricId);
                    AnalyticsService.TrackEvent(
                        new MetricLongPressedEvent(AppSettings.Instance.CurrentMetricType.GetName()));
                    AppSettings.Instance.SelectedMetricLocation = AppSettings.Instance.CurrentLocation;
                    await NavigationService.PushAsync<DD2ViewModel, DDBaseViewModel.NavigationData>(new DDBaseViewModel.NavigationData(metricId)).ConfigureAwait(false);
                }
                else
                {
                    NavigatToAddToMetrics();
                }
            }
            else if(EditModeEnabled)
            {
                NavigatToAddToMetrics();
            }
        }));

        /// <summary>
        /// The editor receives the current number of tiles as its navigation data.
        /// </summary>
        public async Task NavigatToAddToMetrics() =>  await NavigationService.PushAsync<EditMetricsViewModel, EditMetricsViewModel.NavigationData>(new EditMetricsViewModel.NavigationData(MetricModels.Count)).ConfigureAwait(false);

        /// <summary>
        /// The list is saved locally before the editor opens.
        /// </summary>
        public virtual ICommand AddMetricCommand => _addMetricCommand ?? (_addMetricCommand = new ThreadSafeCommand(async () =>
        {
            await SaveDashboard(true).ConfigureAwait(false);
            await NavigationService.PushAsync<EditMetricsViewModel, EditMetricsViewModel.NavigationData>(new EditMetricsViewModel.NavigationData(MetricModels.Count)).ConfigureAwait(false);
        }));

        /// <summary>
        /// Does not change MetricModels itself; it flags the change and persists the list as it
        /// currently stands.
        /// </summary>
        public virtual ICommand RemoveMetricCommand => _removeMetricCommand ?? (_removeMetricCommand = new ThreadSafeCommand(async () =>
        {
            HasChanges = true;

            await SaveDashboard(true).ConfigureAwait(false);
        }));

        public ICommand ChangeColorCommand => _changeColorCommand ?? (_changeColorCommand = new ThreadSafeCommand(args =>
        {
            var metricId = (int)args;

            // Single throws when no tile, or more than one tile, has this id.
            var metric = MetricModels.Single(x => x.MetricId == metricId);

            // Captured before the picker opens so the callback can tell whether the colour
            // actually changed.
            var previousColor = metric.Color;

            _colorService.ShowPicker(metric, async () =>
            {
                // Analytics records any colour that differs from the metric type's default, even
                // if the user picked the same colour again. Only a real change, e.g. blue to red,
                // sets HasChanges, saves locally and refreshes through this class's
                // RefreshCommand.
                if (MetricManager.GetMetricType(metricId).GetDefaultColor() != metric.Color)
                {
                    AnalyticsService.TrackEvent(new MetricColorChangedEvent(metric.Subtitle));
                }

                if (previousColor != metric.Color)
                {
                    HasChanges = true;

                    await SaveDashboard(true).ConfigureAwait(false);

                    RefreshCommand?.Execute(null);
                }
            });
        }));

        public ICommand SingleModeCommand => _singleModeCommand ?? (_singleModeCommand = new ThreadSafeCommand(() =>
        {
            IsFirstLoad = true;
            // Leaving consolidation mode forces a full reload of the single-location tiles.
            MetricManager.SwitchConsolidatedMode(false);
            base.RefreshCommand?.Execute(null);
        }));

        public ICommand ConsolidationModeCommand => _consolidationModeCommand ?? (_consolidationModeCommand = new ThreadSafeCommand(async () =>
        {
            IsLoading = true;

            // Uses the last selected node if it is still among the available nodes as a
            // non-location entry with that LocationId. Otherwise the user is sent to ChooseNode
            // with id 0, and loading is cleared after that navigation.
            var nodeId = SettingsService.GetJsonSetting<long>(SettingType.LastSelectedNode);

            if (nodeId > 0)
            {
                // SingleOrDefault throws if two available nodes match this id.
                var node = await Task.Run(async () => (await HierarchyManager.GetAvailableNodes(!AppSettings.Instance.IsAllNodesDownloaded).ConfigureAwait(false)).SingleOrDefault(availableNode => availableNode.LocationId == nodeId && !availableNode.IsLocation)).ConfigureAwait(false);

                if (node != null)
                {
                    AppSettings.Instance.SelectedNode = new KeyValuePair<long, string>(nodeId, node.Name);
                    MetricManager.SwitchConsolidatedMode(true);
                    base.RefreshCommand?.Execute(null);
                    AnalyticsService.TrackScreen("Consolidated");
                    return;
                }
            }

            await NavigationService.PushAsync<ChooseNodeViewModel, ChooseNodeViewModel.NavigationData>(new ChooseNodeViewModel.NavigationData(0)).ConfigureAwait(false);

            IsLoading = false;
        }));

        /// <summary>
        /// Opens the node chooser preselected with the last stored node id.
        /// </summary>
        public ICommand ChooseNodeCommand => _chooseNodeCommand ?? (_chooseNodeCommand = new ThreadSafeCommand(async () => await NavigationService.PushAsync<ChooseNodeViewModel, ChooseNodeViewModel.NavigationData>(new ChooseNodeViewModel.NavigationData(SettingsService.GetJsonSetting<long>(SettingType.LastSelectedNode))).ConfigureAwait(false)));

        /// <summary>
        /// The remove-all confirmation is enabled in OnAppearing and removed in OnDisappearing, so
        /// ApplyChangesCommand asks it only while this page is visible.
        /// </summary>
        public void EnableRemoveAllMetricsPopup() =>
            ShowRemoveAllMetricsPopupAsync = IsNeedToRemoveAllMetrics;

        public void DisableRemoveAllMetricsPopup() =>
            ShowRemoveAllMetricsPopupAsync = null;

        public override void OnAppearing()
        {
            base.OnAppearing();
            _isAppeared = true;
            EnableRemoveAllMetricsPopup();
        }

        public override void OnDisappearing()
        {
            base.OnDisappearing();
            _isAppeared = false;
            DisableRemoveAllMetricsPopup();
        }

        /// <summary>
        /// A true result from a child screen marks changes and forces a full reload. The reload
        /// runs at once only while the page is shown; otherwise IsFirstLoad stays set for the next
        /// population.
        /// </summary>
        public void OnScreenResult(bool result)
        {
            if (result)
            {
                HasChanges = true;
                IsFirstLoad = true;

                if (_isAppeared)
                {
                    base.RefreshCommand?.Execute(null);
                }
            }
        }

        protected override async Task PopulateDataAsync()
        {
            // A changed LocationName forces a full reload even in edit mode.
            if (_updateDoneForLocationName != LocationName)
            {
                IsFirstLoad = true;
            }

            // In edit mode without a forced reload nothing is loaded, so pending edits in
            // MetricModels are kept.
            if (IsFirstLoad || !EditModeEnabled)
            {
                try
                {
                    if (IsConsolidationMode)
                    {
                        await PopulateConsolidatedDataAsync().ConfigureAwait(false);
                    }
                    else
                    {
                        // A currency update forces reloading of statistics; the flag is cleared in
                        // the finally block below.
                        if (AppSettings.Instance.IsCurrencyUpdated)
                        {
                            IsFirstLoad = true;
                        }

                        await PopulateSingleLocationDataAsync().ConfigureAwait(false);

                        // Recorded only after a single-location load; consolidated loads do not
                        // update it.
                        _updateDoneForLocationName = LocationName;
                    }
                }
                finally
                {
                    OnPropertyChanged(nameof(LocationName));
                    OnPropertyChanged(nameof(IsDetailedMode));
                    OnPropertyChanged(nameof(GridSize));
                    OnPropertyChanged(nameof(IsConsolidationMode));
                    OnPropertyChanged(nameof(IsBottomMenuVisible));

                    // On iOS the restored index is applied only now, after MetricModels has been
                    // replaced.
                    if (_restoredPageIndex.HasValue)
                    {
                        CurrentPageIndex = _restoredPageIndex;
                    }

                    OnPropertyChanged(nameof(CurrentPageIndex));
                    OnDataPopulated();
                    // Re-syncs the date with the stored setting and clears the hidden-date flag
                    // after each population.
                    SelectedDate = AppSettings.Instance.DateForMetrics;
                    IsDateHidden = false;
                    AppSettings.Instance.IsCurrencyUpdated = false;
                }
            }
        }

        /// <summary>
        /// The locally flag is passed straight to MetricManager.UpdateHomeMetrics, whose result is
        /// returned.
        /// </summary>
        protected async Task<bool> SaveDashboard(bool locally)
        {
            // On iOS order numbers are rewritten from list positions first, e.g. tiles [A, B, C]
            // get 0, 1, 2. Other platforms keep the stored order numbers.
            if (Device.RuntimePlatform == Device.iOS)
            {
                for (var i = 0; i < MetricModels.Count; i++)
                {
                    MetricModels[i].OrderNumber = i;
                }
            }

            return await MetricManager.UpdateHomeMetrics(MetricModels, locally).ConfigureAwait(false);
        }

        /// <summary>
        /// Sends application state to the wearable at most once per NeedToReload, which
        /// ApplyChangesCommand sets. On non-iOS the service is null, so the flag is cleared without
        /// sending anything.
        /// </summary>
        protected void OnDataPopulated()
        {
            if (WearableAppSettings.IsConnected && AppSettings.Instance.WearableAppSettings.NeedToReload)
            {
                AppSettings.Instance.WearableAppSettings.NeedToReload = false;

                WearableCommunicationService?.SendApplicationState();
            }
        }

        private async Task PopulateConsolidatedDataAsync()
        {
            // && binds tighter than ||, so metric definitions load only on a first load that is
            // not an edit session with tiles already shown. If that load returns false,
            // MetricModels is left unchanged.
            if (!IsFirstLoad || EditModeEnabled && MetricModels?.Count > 0 || await MetricManager.LoadMetricsForCurrentUserAsync().ConfigureAwait(false))
            {
                MetricModels = await MetricManager
                    .GetHomeStatisticsConsolidated(
                        AppSettings.Instance.SelectedNode.Key,
                        AppSettings.Instance.DateForMetrics)
                    .ConfigureAwait(false);

                // The refresh time label updates only when some statistics came back.
                if (MetricModels.Any())
                {
                    OnPropertyChanged(nameof(LastRefreshTimeString));
                }
            }
        }

        private async Task PopulateSingleLocationDataAsync()
        {
            // Metrics and statistics reload only on a first load outside edit mode, or when no
            // list exists yet. Statistics are skipped if loading the metrics fails, and the label
            // updates only when both succeed.
            if (IsFirstLoad && (!EditModeEnabled || MetricModels == null)
                && await MetricManager.LoadMetricsForCurrentUserAsync().ConfigureAwait(false)
                && await MetricManager
                    .LoadStatisticsAsync(
                        AppSettings.Instance.CurrentLocation.Key,
                        AppSettings.Instance.DateForMetrics,
                        AppSettings.Instance.IsDetailedStatisticWithFreezingDate,
                        false)
                    .ConfigureAwait(false))
            {
                OnPropertyChanged(nameof(LastRefreshTimeString));
            }

            // Runs on every call, whatever the load result. IsAllMetricsAdded becomes true when
            // the user has no hidden metrics left. The list is then rebuilt from the manager for
            // the current location.
            AppSettings.Instance.IsAllMetricsAdded = !MetricManager.GetInvisibleMetricsForCurrentUser().Any();

            MetricModels = MetricManager.GetHomeStatisticsForLocation(AppSettings.Instance.CurrentLocation.Key);
        }

        /// <summary>
        /// Returns true when the user chooses "Yes".
        /// </summary>
        private async Task<bool> IsNeedToRemoveAllMetrics() =>
            await DialogService.DisplayAlert(null, MobileResources.RemoveAllMetricsErrorMessage, "Yes", "No").ConfigureAwait(false);

        private async Task ShowErrorMessagePopup()
        {
            await DialogService
                .DisplayAlert("Warning", MobileResources.OfflineSaveDashboardErrorMessage, "OK")
                .ConfigureAwait(false);
        }

        /// <summary>
        /// Saves the dashboard locally before capturing state. The saved IsDateHidden is always
        /// true, whatever the current value.
        /// </summary>
        public virtual State SaveState()
        {
            SaveDashboard(true);

            return new State { HasChanges = HasChanges, CurrentPageIndex = CurrentPageIndex, IsDateHidden = true, UnChangedMetricModels = _unChangedMetricModels };
        }

        public void RestoreState(State state)
        {
            if (state != null)
            {
                HasChanges = state.HasChanges;

                // iOS defers the page index until PopulateDataAsync; other platforms apply it
                // immediately.
                if (Device.RuntimePlatform == Device.iOS)
                {
                    _restoredPageIndex = state.CurrentPageIndex;
                }
                else
                {
                    CurrentPageIndex = state.CurrentPageIndex;
                }

                // Rebuilds the tiles for the current location from the manager instead of taking
                // them from the state.
                MetricModels = MetricManager.GetHomeStatisticsForLocation(AppSettings.Instance.CurrentLocation.Key);

                // The IsDateHidden setter writes IsDetailedStatisticWithFreezingDate, so the old
                // setting is put back afterwards. Net effect: a change notification is raised and
                // the setting ends unchanged, e.g. false stays false even if state.IsDateHidden is
                // true.
                var isDetailedStatisticWithFreezingDate = AppSettings.Instance.IsDetailedStatisticWithFreezingDate;

                IsDateHidden = state.IsDateHidden;

                AppSettings.Instance.IsDetailedStatisticWithFreezingDate = isDetailedStatisticWithFreezingDate;

                _unChangedMetricModels = state.UnChangedMetricModels;
            }
        }

        /// <summary>
        /// Values carried across page recreation, including the edit-mode snapshot so discarding
        /// still works after a restore.
        /// </summary>
        public class State : BasePageState
        {
            public bool HasChanges { get; set; }

            public int? CurrentPageIndex { get; set; }

            public bool IsDateHidden { get; set; }

            public IList<HomeMetricModel> UnChangedMetricModels { get; set; }
        }
    }
}
