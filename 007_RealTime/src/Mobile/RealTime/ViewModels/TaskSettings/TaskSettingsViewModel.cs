/*
 * Drives a task settings page where the user picks a location sort (by name or by overdue),
 * toggles the due-date sort direction and chooses which task types to include. PopulateDataAsync
 * loads the settings model from TaskManager unless restored state already supplied one, then wraps
 * each task type in a checkable item. Commands change the shared _taskSettingsModel, set
 * HasChanges and raise change notifications for the computed properties bound to them. Save and
 * SaveState first copy unchecked items into ExcludedTaskTypes; Save then passes the model to
 * TaskManager and navigates back.
 */
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Common.Analytics;
using Common.Infrastructure;
using Common.Infrastructure.Interfaces;
using Common.UI.Infrastructure.PageRestore;
using Common.UI.Infrastructure.PageRestore.Interfaces;
using RealTime.Enums;
using RealTime.Managers;
using RealTime.Models.TaskSettings;
using Xamarin.Forms.Internals;

namespace RealTime.ViewModels.TaskSettings
{
    [AnalyticsPage("TaskSettings")]
    public class TaskSettingsViewModel : BasePageViewModel, INavigateToViewModel<TaskSettingsViewModel.NavigationData>, IRestorable<TaskSettingsViewModel.State>
    {
        private bool _hasChanges;

        private bool _isLocationFilterSettings;

        private TaskSettingsModel _taskSettingsModel;

        private ObservableCollection<TaskTypeItemViewModel> _taskTypeItems;

        private ICommand _checkFirstSortCommand;

        private ICommand _checkSecondSortCommand;

        private ICommand _selectAllCommand;

        private ICommand _changeTaskSortCommand;

        private ICommand _saveCommand;

        public TaskSettingsViewModel(INavigationService navigationService, IDialogService dialogService, TaskManager taskManager)
            : base(navigationService, dialogService)
        {
            TaskManager = taskManager;
            PageTitle = MobileResources.TaskSettingsPageTitle;

            IsCancelOnBackButton = true;
        }

        public override string PageName => "TaskSettings";

        protected TaskManager TaskManager { get; }

        public bool IsLocationFilterSettings
        {
            get => _isLocationFilterSettings;
            set => SetProperty(ref _isLocationFilterSettings, value);
        }

        /// <summary>
        /// With no model loaded, the nullable comparison yields false, so neither sort option shows
        /// as checked.
        /// </summary>
        public bool IsFirstSortChecked => _taskSettingsModel?.LocationSort == LocationSort.Name;

        public bool IsSecondSortChecked => _taskSettingsModel?.LocationSort == LocationSort.Overdue;

        public TaskSort? TaskSortDirection => _taskSettingsModel?.TaskSort;

        /// <summary>
        /// Created on first access and cached, so bindings always get the same command instance.
        /// </summary>
        public ICommand CheckFirstSortCommand =>
            _checkFirstSortCommand ?? (_checkFirstSortCommand = new ThreadSafeCommand(() =>
                {
                    if (_taskSettingsModel != null)
                    {
                        _taskSettingsModel.LocationSort = LocationSort.Name;
                    }
                    // Set even when no model is loaded, so the page reports a change whether or
                    // not anything was stored.
                    HasChanges = true;
                    UpdateSortChecks();
                }));

        public ICommand CheckSecondSortCommand =>
            _checkSecondSortCommand ?? (_checkSecondSortCommand = new ThreadSafeCommand(() =>
                {
                    if (_taskSettingsModel != null)
                    {
                        _taskSettingsModel.LocationSort = LocationSort.Overdue;
                    }
                    HasChanges = true;
                    UpdateSortChecks();
                }));

        public ICommand ChangeTaskSortCommand =>
            _changeTaskSortCommand ?? (_changeTaskSortCommand = new ThreadSafeCommand(() =>
            {
                if (_taskSettingsModel != null)
                {
                    // DueDateAsc becomes DueDateDesc; any other value, including DueDateDesc,
                    // becomes DueDateAsc.
                    _taskSettingsModel.TaskSort = _taskSettingsModel?.TaskSort == TaskSort.DueDateAsc
                        ? TaskSort.DueDateDesc
                        : TaskSort.DueDateAsc;
                }

                HasChanges = true;

                // TaskSortDirection has no backing field, so the view refreshes it only through
                // this explicit notification.
                OnPropertyChanged(nameof(this.TaskSortDirection));
            }));

        public ICommand SelectAllCommand =>
            _selectAllCommand ?? (_selectAllCommand = new ThreadSafeCommand(() =>
            {
                if (TaskTypeItems != null)
                {
                    // If any item is unchecked, every item gets checked; only when all are checked
                    // are they all cleared. For example, three items with one unchecked end with
                    // all three checked.
                    var newValue = TaskTypeItems.Any(x => !x.IsChecked);
                    TaskTypeItems.ForEach(x => { x.IsChecked = newValue; });
                    UpdateSelectAll();
                }
            }));

        public override ICommand SaveCommand =>
            _saveCommand ?? (_saveCommand = new ThreadSafeCommand(async arg => { await Save(arg).ConfigureAwait(false); }, 1500, false));

        /// <summary>
        /// A null list makes Any return null, and != false then picks SelectAll. An empty list
        /// gives false, so it shows DeselectAll.
        /// </summary>
        public string SelectAllText => _taskTypeItems?.Any(x => !x.IsChecked) != false
            ? MobileResources.SelectAll
            : MobileResources.DeselectAll;

        public ObservableCollection<TaskTypeItemViewModel> TaskTypeItems
        {
            get => _taskTypeItems;
            set => SetProperty(ref _taskTypeItems, value);
        }

        public bool HasChanges
        {
            get => _hasChanges;
            set => SetProperty(ref _hasChanges, value);
        }

        public override void Back()
        {
            Back(false);
        }

        public override Task Save(object arg)
        {
            // Must run before SetTaskSettings so the stored model holds the current checkbox
            // choices, not the ones it was loaded with.
            UpdateDisabledTaskTypes();

            TaskManager.SetTaskSettings(_taskSettingsModel);

            Back(true);
            return Task.CompletedTask;
        }

        public void Prepare(NavigationData navigationData)
        {
            // Null navigation data leaves IsLocationFilterSettings unchanged.
            if (navigationData != null)
            {
                IsLocationFilterSettings = navigationData.IsLocationFilterSettings;
            }
        }

        public State SaveState()
        {
            // Syncs exclusions first so a restored page rebuilds its checkboxes from the same
            // choices the user left.
            UpdateDisabledTaskTypes();
            return new State(new NavigationData(IsLocationFilterSettings)) { TaskSettingsModel = _taskSettingsModel, HasChanges = HasChanges };
        }

        public void RestoreState(State state)
        {
            if (state != null)
            {
                // PopulateDataAsync fetches settings only while this field is null, so a model
                // restored here takes precedence over TaskManager's copy.
                _taskSettingsModel = state.TaskSettingsModel;
                HasChanges = state.HasChanges;
            }
        }

        protected override async Task PopulateDataAsync()
        {
            if (_taskSettingsModel == null)
            {
                _taskSettingsModel = TaskManager.GetTaskSettings();
            }

            var taskTypes = await TaskManager.GetTaskTypesAsync().ConfigureAwait(false);
            // When no task types come back, TaskTypeItems keeps its previous value, which is null
            // on a first load.
            if (taskTypes != null)
            {
                // An item is checked unless its id is in ExcludedTaskTypes. A null exclusion list
                // leaves every item checked. CheckChangeAction links each item back to
                // UpdateSelectAll.
                TaskTypeItems = new ObservableCollection<TaskTypeItemViewModel>(taskTypes
                    .Select(x => new TaskTypeItemViewModel
                    {
                        Model = x,
                        IsChecked = !(_taskSettingsModel.ExcludedTaskTypes?.Contains(x.TaskTypeId) ?? false),
                        CheckChangeAction = UpdateSelectAll
                    }));
            }

            UpdateSortChecks();
            OnPropertyChanged(nameof(this.TaskSortDirection));
            OnPropertyChanged(nameof(this.SelectAllText));
        }

        private void UpdateSortChecks()
        {
            OnPropertyChanged(nameof(this.IsFirstSortChecked));
            OnPropertyChanged(nameof(this.IsSecondSortChecked));
        }

        /// <summary>
        /// Shared by item check changes and SelectAllCommand: marks unsaved edits and refreshes the
        /// computed label.
        /// </summary>
        private void UpdateSelectAll()
        {
            HasChanges = true;
            OnPropertyChanged(nameof(this.SelectAllText));
        }

        private void UpdateDisabledTaskTypes()
        {
            // With no items loaded, the existing ExcludedTaskTypes are left unchanged.
            if (TaskTypeItems != null)
            {
                // The assigned value is a LINQ query over TaskTypeItems, evaluated when it is
                // enumerated. With items A (checked) and B (unchecked), it yields B's id.
                _taskSettingsModel.ExcludedTaskTypes =
                    TaskTypeItems.Where(x => !x.IsChecked).Select(x => x.Model.TaskTypeId);
            }
        }

        /// <summary>
        /// Carries the single flag passed in by navigation into Prepare; it is also stored inside
        /// State.
        /// </summary>
        public class NavigationData
        {
            public NavigationData(bool isLocationFilterSettings)
            {
                IsLocationFilterSettings = isLocationFilterSettings;
            }
            
            public  bool IsLocationFilterSettings { get; set; }
        }

        /// <summary>
        /// Snapshot for page restoration. HasChanges is kept so a restored page still reports
        /// unsaved edits.
        /// </summary>
        public class State : BasePageState<NavigationData>
        {
            public State(NavigationData data) : base(data)
            {
            }

            public TaskSettingsModel TaskSettingsModel { get; set; }

            public bool HasChanges { get; set; }
        }
    }
}
