/*
 * Drives the task summary page. On populate it reads the task settings from TaskManager, fetches a
 * summary that leaves out the excluded task types, and builds location rows sorted by overdue
 * count or by name. Search mode filters those rows by location name each time they are read. The
 * setters re-announce the derived flags so the view stays in step. Leaving the page turns search
 * off, a true screen result triggers a refresh, and only the search text is saved and restored as
 * page state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Common.Analytics;
using Common.Attributes;
using Common.Infrastructure;
using Common.Infrastructure.Interfaces;
using Common.UI.Infrastructure.PageRestore;
using Common.UI.Infrastructure.PageRestore.Interfaces;
using Core.Extensions;
using RealTime.Analytics;
using RealTime.Enums;
using RealTime.Managers;
using RealTime.Models.TaskSettings;
using RealTime.Models.TaskSummary;
using RealTime.Providers.Interfaces;
using RealTime.ViewModels.Home.Master;
using RealTime.ViewModels.TaskLocation;
using RealTime.ViewModels.TaskSettings;

namespace RealTime.ViewModels.TaskSummary
{
    [Detail(typeof(HomeMasterViewModel))]
    [AnalyticsPage("TaskSummary")]
    public class TaskSummaryViewModel : BaseDetailPageViewModel, IRestorable<TaskSummaryViewModel.State>, IAcceptsResult<bool>, INavigationFromAwareAsync
    {
        private int _todoCount;

        private int _overdueCount;

        private bool _isLoadingFailed;

        private bool _isSearchMode;

        private bool _isSearchAndFilterAvailable;

        private string _searchText;

        private IList<TaskSummaryLocationItemViewModel> _itemsSource;

        private ICommand _taskSettingsCommand;

        private ICommand _itemTapCommand;

        private TaskSettingsModel _taskSettingsModel;

        public TaskSummaryViewModel(INavigationService navigationService, IDialogService dialogService, ITabNavigationModelsProvider tabNavigationModelsProvider, TaskManager taskManager)
            : base(navigationService, dialogService, tabNavigationModelsProvider)
        {
            PageTitle = MobileResources.TaskSummary;
            TaskManager = taskManager;

            // Coming back to the page does not reload its data by itself; OnScreenResult is the
            // path that refreshes when a result of true arrives.
            PopulateOptions.PopulateOnBack = false;
        }

        protected TaskManager TaskManager { get; }

        public int TodoCount
        {
            get => _todoCount;
            set => SetProperty(ref _todoCount, value);
        }

        public int OverdueCount
        {
            get => _overdueCount;
            set => SetProperty(ref _overdueCount, value);
        }

        /// <summary>
        /// Filtering is recomputed on each read as a case-insensitive substring match, so
        /// SearchText "nor" keeps "North Depot". With search off or the text empty, every item is
        /// returned. A null ItemsSource yields null.
        /// </summary>
        public IEnumerable<TaskSummaryLocationItemViewModel> TaskSummaryLocationItemViewModels =>
            IsSearchMode && !string.IsNullOrEmpty(SearchText)
                ? ItemsSource?.Where(item => item.LocationName.Contains(SearchText, StringComparison.OrdinalIgnoreCase))
                : ItemsSource;

        /// <summary>
        /// Before any data has loaded the source is null, and this reports true so the empty-state
        /// view does not show yet.
        /// </summary>
        public bool IsListNotEmpty => TaskSummaryLocationItemViewModels?.Any() ?? true;

        public bool IsTotalsVisible => IsListNotEmpty && !IsSearchMode;

        public bool IsLoadingFailed
        {
            get => _isLoadingFailed;
            set => SetProperty(ref _isLoadingFailed, value);
        }

        public bool IsSearchMode
        {
            get => _isSearchMode;
            set
            {
                // SetProperty returns true only on an actual change, so the dependent
                // notifications fire once per change. Leaving search mode clears the text, which
                // restores the full list through the SearchText setter.
                if (SetProperty(ref _isSearchMode, value))
                {
                    OnPropertyChanged(nameof(this.IsTotalsVisible));
                    OnPropertyChanged(nameof(this.IsSearchAndFilterAvailable));
                    if (!value)
                    {
                        SearchText = string.Empty;
                    }
                }
            }
        }

        public bool IsSearchAndFilterAvailable
        {
            // The stored flag is set only after a load succeeds. It is hidden while searching, so
            // both conditions must hold for the search and filter controls to show.
            get => _isSearchAndFilterAvailable && !_isSearchMode;
            set => SetProperty(ref _isSearchAndFilterAvailable, value);
        }
        
        public bool IsSearchEmpty => IsSearchMode && !IsListNotEmpty;

        public string SearchText
        {
            get => _searchText;
            set
            {
                // The visible list and both empty flags are computed from SearchText, so each one
                // must be re-announced whenever the text changes.
                if (SetProperty(ref _searchText, value))
                {
                    OnPropertyChanged(nameof(this.TaskSummaryLocationItemViewModels));
                    OnPropertyChanged(nameof(this.IsListNotEmpty));
                    OnPropertyChanged(nameof(this.IsSearchEmpty));
                }
            }
        }

        public ICommand TaskSettingsCommand => _taskSettingsCommand ??
                                               (_taskSettingsCommand = new ThreadSafeCommand(async () =>
                                                   {
                                                       await NavigationService.PushAsync<TaskSettingsViewModel,
                                                           TaskSettingsViewModel.NavigationData>(
                                                           new TaskSettingsViewModel.NavigationData(true)).ConfigureAwait(false);
                                                   }));

        public ICommand ItemTapCommand => _itemTapCommand ??
                                          (_itemTapCommand = new ThreadSafeCommand(async item =>
                                              {
                                                  if (item is TaskSummaryLocationItemViewModel locationItemViewModel)
                                                  {
                                                      await NavigationService.PushAsync<TaskLocationViewModel,
                                                          TaskLocationContentViewModel.NavigationData>(
                                                          new TaskLocationContentViewModel.NavigationData(
                                                              locationItemViewModel.Model.LocationId, false)).ConfigureAwait(false);
                                                  }
                                              }));

        /// <summary>
        /// True when at least one task type is excluded. Null settings or a null or empty list give
        /// false.
        /// </summary>
        public bool IsFilterCustom => TaskSettingsModel?.ExcludedTaskTypes?.Any() == true;

        public TaskSettingsModel TaskSettingsModel
        {
            get => _taskSettingsModel;
            set
            {
                if (SetProperty(ref _taskSettingsModel, value))
                {
                    OnPropertyChanged(nameof(this.IsFilterCustom));
                }
            }
        }

        /// <summary>
        /// Unlike the other commands, a new command is built on every read. The analytics event is
        /// tracked only when toggling into search mode.
        /// </summary>
        public ICommand ChangeSearchModeCommand => new ThreadSafeCommand(() =>
        {
            IsSearchMode = !IsSearchMode;

            if (IsSearchMode)
            {
                AnalyticsService.TrackEvent(new TaskSummarySearchEvent());
            }
        });

        private IList<TaskSummaryLocationItemViewModel> ItemsSource
        {
            get => _itemsSource;
            set
            {
                // IsSearchEmpty is not raised here, so PopulateDataAsync raises it itself after
                // assigning the list.
                if (SetProperty(ref _itemsSource, value))
                {
                    OnPropertyChanged(nameof(this.TaskSummaryLocationItemViewModels));
                    OnPropertyChanged(nameof(this.IsListNotEmpty));
                    OnPropertyChanged(nameof(this.IsTotalsVisible));
                }
            }
        }

        public Task OnNavigatingFromAsync()
        {
            // Turning search off here also clears SearchText through the IsSearchMode setter.
            IsSearchMode = false;
            return Task.CompletedTask;
        }

        public void OnScreenResult(bool result)
        {
            // Refreshes only when the result is true and RefreshCommand exists and can run at that
            // moment.
            if (result && RefreshCommand?.CanExecute(null) == true)
            {
                RefreshCommand.Execute(null);
            }
        }

        protected override async Task PopulateDataAsync()
        {
            // Both flags are reset before the base load so that a previous failure does not stay
            // visible during the reload.
            IsRefreshing = false;
            IsLoadingFailed = false;
            await base.PopulateDataAsync().ConfigureAwait(false);

            // Settings are read first because their excluded task types feed the summary query and
            // their LocationSort picks the order below.
            TaskSettingsModel = TaskManager.GetTaskSettings();

            var taskSummary = await TaskManager.GetTaskSummaryAsync(TaskSettingsModel.ExcludedTaskTypes).ConfigureAwait(false);
            // A null summary is treated as a failed load.
            if (taskSummary != null)
            {
                TodoCount = taskSummary.TodoCount;
                OverdueCount = taskSummary.OverdueCount;

                var allLocations = taskSummary.Locations.Select(m => new TaskSummaryLocationItemViewModel
                {
                    Model = m
                });

                // Overdue sort puts the highest OverdueCount first and breaks ties by name,
                // ignoring case. For example, A(2), b(5), C(2) gives b, A, C, while the name-only
                // sort gives A, b, C. ToList creates the row view models once instead of on each
                // enumeration.
                if (TaskSettingsModel.LocationSort == LocationSort.Overdue)
                {
                    ItemsSource = allLocations.OrderByDescending(x => x.OverdueCount).ThenBy(x => x.LocationName, StringComparer.OrdinalIgnoreCase)
                        .ToList();
                }
                else
                {
                    ItemsSource = allLocations.OrderBy(x => x.LocationName, StringComparer.OrdinalIgnoreCase).ToList();
                }

                // Raised here because the ItemsSource setter does not announce it.
                OnPropertyChanged(nameof(this.IsSearchEmpty));
            }
            else
            {
                // On failure the page shows zero totals and an empty list, and it leaves search
                // mode, which also clears the text.
                IsLoadingFailed = true;
                IsSearchMode = false;
                TodoCount = 0;
                OverdueCount = 0;
                ItemsSource = new List<TaskSummaryLocationItemViewModel>();
            }

            // The search and filter controls become available only after a successful load.
            IsSearchAndFilterAvailable = taskSummary != null;
        }

        public State SaveState()
        {
            // Only the text is persisted. On restore, a non-empty text implies that search mode
            // was on.
            return new State { SearchText = SearchText };
        }

        public void RestoreState(State state)
        {
            // A null state or empty text leaves the page unchanged. A saved text reopens search
            // mode with that filter applied.
            if (state != null && !string.IsNullOrEmpty(state.SearchText))
            {
                IsSearchMode = true;
                SearchText = state.SearchText;
            }
        }

        public class State : BasePageState
        {
            public string SearchText { get; set; }
        }
    }
}
