using AutoMapper;
using Common;
using Common.Api.Models;
using RealTime.Api.Concrete;
using RealTime.Api.Models;
using RealTime.DB.Concrete;
using RealTime.DB.Models;
using RealTime.ViewModels.TaskList;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using RealTimeDBModels = RealTime.DB.Models;
using ApiModels = RealTime.Api.Models;
using Common.DB.Concreate;
using Common.Helpers;
using Common.Enums;
using RealTime.Services;
using RealTime.Models.TaskSummary;
using RealTime.Analytics;
using Common.Services;
using System.Globalization;
using RealTime.Models.TaskSettings;
using Common.Infrastructure.Interfaces;
using Common.Infrastructure.DataServices.Interfaces;
using RealTime.LocalNotification;
using RealTime.Helpers;
using RealTime.Enums;
using RealTime.Models.TaskLocation;
using RealTime.Wearable.Enums;

namespace RealTime.Managers
{
    /// <summary>
    /// Task manager class.
    /// </summary>
    public class TaskManager
    {
        /// <summary>
        /// Gets the settings service.
        /// </summary>
        /// <value>The settings service.</value>
        protected ISettingsService SettingsService { get; }

        /// <summary>
        /// Gets the task API service.
        /// </summary>
        /// <value>The task API service.</value>
        protected TaskApiService TaskApiService { get; }

        /// <summary>
        /// Gets the task DB service.
        /// </summary>
        /// <value>The task DB service.</value>
        protected TaskDBService TaskDBService { get; }

        /// <summary>
        /// Gets the dialog service.
        /// </summary>
        /// <value>The dialog service.</value>
        protected IDialogService DialogService { get; }

        /// <summary>
        /// Gets the wearable manager.
        /// </summary>
        /// <value>The wearable manager.</value>
        protected WearableManager WearableManager { get; }

        /// <summary>
        /// Gets the local notification service.
        /// </summary>
        /// <value>The local notification service.</value>
        protected ILocalNotificationService LocalNotificationService { get; }

        /// <summary>
        /// Gets the location database service.
        /// </summary>
        /// <value>The location database service.</value>
        protected LocationDBService LocationDBService { get; }

        /// <summary>
        /// Initializes a new instance of the <see cref="TaskManager" /> class.
        /// </summary>
        /// <param name="settingsService">The settings service.</param>
        /// <param name="taskApiService">The task API service.</param>
        /// <param name="taskDBService">The task database service.</param>
        /// <param name="dialogService">The dialog service.</param>
        /// <param name="wearableManager">The wearable manager.</param>
        /// <param name="locationDBService">The location database service.</param>
        public TaskManager(ISettingsService settingsService, TaskApiService taskApiService, TaskDBService taskDBService, IDialogService dialogService, WearableManager wearableManager, LocationDBService locationDBService)
        {
            SettingsService = settingsService;
            TaskApiService = taskApiService;
            TaskDBService = taskDBService;
            DialogService = dialogService;
            WearableManager = wearableManager;

            LocalNotificationService = DependencyService.Get<ILocalNotificationService>();
            LocationDBService = locationDBService;
        }

        /// <summary>
        /// Loads the tasks from server.
        /// </summary>
        /// <returns>The task.</returns>
        public async Task<bool> LoadTasksAsync()
        {
            // IsManualUpdate is cleared whether or not the call succeeds, so one manual request
            // triggers at most one forced load.
            var apiResult = await TaskApiService.GetTasks().ConfigureAwait(false);
            AppSettings.Instance.IsManualUpdate = false;

            // LastTaskSyncDateTime moves only on success, including an empty list. A failure
            // leaves it unchanged, so the next sync tries again.
            if (apiResult.Success)
            {
                // An empty list leaves the stored tasks, the notifications and DateForTasks
                // untouched.
                if (apiResult.ContentMap.Data.Any())
                {
                    List<TaskDBModel> dbTasks = new List<TaskDBModel>();
                    foreach (ApiModels.TaskApiModel apiTaskModel in apiResult.ContentMap.Data)
                    {
                        // The watch due date uses the location labor data unless the task displays
                        // its own due time, while DueDateTime always comes from the raw DueDate.
                        DateTime dashboardTaskDueDate = apiTaskModel.DisplayDueTime
                            ? TaskHelper.GetTaskDueDate(apiTaskModel.DueDate)
                            : TaskHelper.GetTaskDueDate(apiResult.ContentMap.LocationLaborData, apiTaskModel.DueDate);

                        // Every task is stored under the current location, not a location taken
                        // from the server data.
                        RealTimeDBModels.TaskDBModel dbModel = new RealTimeDBModels.TaskDBModel
                        {
                            Id = apiTaskModel.TaskId,
                            LocationId = AppSettings.Instance.WearableAppSettings.CurrentLocation.Key,
                            Name = apiTaskModel.TaskTypeName,
                            Description = apiTaskModel.Description,
                            DueDateTime = TaskHelper.GetTaskDueDate(apiTaskModel.DueDate),
                            WatchDueDateTime = dashboardTaskDueDate
                        };

                        // Task types are compared with enum names as strings, so the server value
                        // must match a name exactly. TEAMWORX takes its start from Date1 and
                        // staffing template tasks from Text1; all other types keep a null start.
                        if (apiTaskModel.TaskType == TaskType.TEAMWORX.ToString())
                        {
                            dbModel.StartDateTime = TaskHelper.GetTaskDueDate(apiTaskModel.Date1);
                        }
                        else if (apiTaskModel.TaskType == TaskType.STAFFING_LEVEL_TEMPLATE_TASKS.ToString())
                        {
                            dbModel.StartDateTime = TaskHelper.GetTaskDueDate(apiTaskModel.Text1);
                        }

                        // This overwrites the Description set above. The start date decides
                        // whether the trailing time segments are stripped.
                        dbModel.Description = GetTaskDescription(dbModel.StartDateTime, apiTaskModel);

                        dbTasks.Add(dbModel);
                    }

                    // Notifications are rebuilt from the new list before it is saved.
                    SetLocalNotifications(dbTasks);

                    if (dbTasks.Any())
                    {
                        // The date comes from the first task in server order, not necessarily the
                        // earliest one.
                        AppSettings.Instance.DateForTasks = dbTasks.First().DueDateTime.Date;
                    }

                    // Tasks are saved under the current location key, the same key used for each
                    // task's LocationId.
                    TaskDBService.SaveTasks(dbTasks, AppSettings.Instance.WearableAppSettings.CurrentLocation.Key);
                    await PeriodicalActionsHelper.ExecuteDailyAction(SettingType.LastDailyActionDateTaskListReceived, async () => await SendTaskListReceivedEventAsync(dbTasks.Count).ConfigureAwait(false)).ConfigureAwait(false);
                }

                AppSettings.Instance.LastTaskSyncDateTime = DateTime.Now;
            }

            // The wearable connection state is updated on every call, whether the load succeeds or
            // fails.
            WearableManager.SetConnectionStateForWearable(apiResult.Success, apiResult.IsUnauthorized);

            return apiResult.Success;
        }

        /// <summary>
        /// Gets the tasks list.
        /// </summary>
        /// <param name="locationId">The location id.</param>
        /// <returns>The tasks.</returns>
        public IEnumerable<TaskItemViewModel> GetTasks(long locationId)
        {
            // Tasks come back ordered by DueDateTime, earliest first.
            var tasks = TaskDBService.GetTasks(locationId).OrderBy(x => x.DueDateTime);
            return Mapper.Map<IEnumerable<TaskDBModel>, IEnumerable<TaskItemViewModel>>(tasks);
        }

        /// <summary>
        /// Gets the task summary.
        /// </summary>
        /// <returns>The task summary model.</returns>
        /// <param name="excludedTaskTypes">The list of task types that should not be included in the summary.</param>
        public async Task<TaskSummaryModel> GetTaskSummaryAsync(IEnumerable<long> excludedTaskTypes)
        {
            var apiResult = await TaskApiService.GetTaskSummary(false, excludedTaskTypes).ConfigureAwait(false);

            // Returns null when the request fails.
            return apiResult.Success ? Mapper.Map<ApiModels.TaskSummaryApiContentMap, TaskSummaryModel>(apiResult.ContentMap) : null;
        }

        /// <summary>
        /// Gets the task types.
        /// </summary>
        /// <returns>A list of task types.</returns>
        public async Task<IEnumerable<TaskTypeModel>> GetTaskTypesAsync()
        {
            var apiResult = await TaskApiService.GetTaskTypesAsync().ConfigureAwait(false);

            // Returns null when there is no content map.
            return apiResult.ContentMap?.Data;
        }

        /// <summary>
        /// Gets the task settings.
        /// </summary>
        /// <returns>The task settings.</returns>
        public TaskSettingsModel GetTaskSettings()
        {
            var taskSettings = SettingsService.GetJsonSetting<TaskSettingsModel>(SettingType.TaskSettings);

            if (taskSettings == null)
            {
                taskSettings = new TaskSettingsModel
                {
                    ExcludedTaskTypes = new List<long>()
                };
            }

            return taskSettings;
        }

        /// <summary>
        /// Sets the task settings.
        /// </summary>
        /// <param name="taskSettings">The task settings.</param>
        public void SetTaskSettings(TaskSettingsModel taskSettings)
        {
            SettingsService.SetJsonSetting(SettingType.TaskSettings, taskSettings);
        }

        /// <summary>
        /// Gets all the tasks for the location.
        /// </summary>
        /// <returns>Task that represents the list of tasks.</returns>
        /// <param name="locationId">Location id.</param>
        /// <param name="taskSort">How the tasks should be sorted.</param>
        /// <param name="excludedTaskTypes">The list of task types that should not be included in the summary.</param>
        public async Task<TaskLocationModel> GetTasksForLocationAsync(long locationId, TaskSort taskSort, IEnumerable<long> excludedTaskTypes)
        {
            var apiResult = await TaskApiService.GetTasksForLocationAsync(locationId, taskSort, excludedTaskTypes).ConfigureAwait(false);
            // A failed request gives an empty model rather than null.
            return apiResult.Success
                ? Mapper.Map<TaskLocationModel>(apiResult.ContentMap)
                : new TaskLocationModel();
        }

        /// <summary>
        /// Checks whether the vendor order can be created
        /// </summary>
        /// <param name="dashboardTaskId">The dashboard task id</param>
        /// <param name="vendorId">The vendor id</param>
        /// <param name="locationId">The location of the current user</param>
        /// <returns>A tuple with boolean indicating if the user can create the order and displayed message</returns>
        public async Task<(bool isError, string message)> CheckCreateVendorOrderAsync(long dashboardTaskId, long vendorId, long locationId)
        {
            var apiResult = await TaskApiService.CheckCreatVendorOrderAsync(dashboardTaskId, vendorId, locationId).ConfigureAwait(false);
            // The message is the key of the first entry in the message list, or null when there is
            // none.
            return (apiResult.Success, apiResult.ContentMap?.MessageList?.FirstOrDefault()?.Key);
        }

        /// <summary>
        /// Gets the state of the vendor order
        /// </summary>
        /// <param name="vendorOrderId">The vendor order id.</param>
        /// <param name="locationId">The vendor order location id.</param>
        /// <param name="date">The valid date range on which the user can open the confirmation page</param>
        /// <returns>The state of the vendor order</returns>
        public async Task<VendorOrderState> CheckVendorOrderStateAsync(long vendorOrderId, long locationId, DateTime? date)
        {
            var result = await TaskApiService.GetOrderStateAsync(vendorOrderId, locationId).ConfigureAwait(false);

            // Canceled, Reconciled and UndoEInvoice each show their own alert. Every non-Ok state
            // returns here, before the date check.
            if (result != VendorOrderState.Ok)
            {
                switch (result)
                {
                    case VendorOrderState.Canceled:
                        await DialogService.DisplayAlert(MobileResources.OrderCanceledTitle, MobileResources.OrderCanceledText, "OK").ConfigureAwait(false);
                        return result;
                    case VendorOrderState.Reconciled:
                        await DialogService.DisplayAlert(MobileResources.OrderReconciledTitle, MobileResources.OrderReconciledText, "OK").ConfigureAwait(false);
                        return result;
                    case VendorOrderState.UndoEInvoice:
                        await DialogService.DisplayAlert(MobileResources.OrderUndoEInvoiceTitle, MobileResources.OrderUndoEInvoiceText, "OK").ConfigureAwait(false);
                        return result;
                    default:
                        return result;
                }
            }

            if (date != null)
            {
                // The accepted window is today plus or minus seven days, inclusive and by date
                // only. For example, on the 10th, dates from the 3rd to the 17th pass.
                if (date.Value.Date < DateTime.Today.AddDays(-7) || date.Value.Date > DateTime.Today.AddDays(7))
                {
                    await DialogService.DisplayAlert(MobileResources.OrderUnavailableTitle, MobileResources.OrderUnavailableText, "OK").ConfigureAwait(false);
                    return VendorOrderState.Unavailable;
                }
            }

            return result;
        }

        /// <summary>
        /// Gets the task description.
        /// </summary>
        /// <param name="startDateTime">The task start date time.</param>
        /// <param name="apiTaskModel">The task model.</param>
        /// <returns>The task description.</returns>
        private static string GetTaskDescription(DateTime? startDateTime, ApiModels.TaskApiModel apiTaskModel)
        {
            // Segments are separated by '|'. A task with a start date loses its last two segments,
            // and staffing template tasks are trimmed again afterwards.
            string description = apiTaskModel.Description;

            //task description contains start and end time, remove them
            bool endTimeRemoved = false;

            if (startDateTime.HasValue)
            {
                description = TryRemoveEndTimeDescription(description, ref endTimeRemoved);
            }

            // For staffing template tasks the end-time removal also runs without a start date, and
            // the start-time trim follows it.
            if (apiTaskModel.TaskType == TaskType.STAFFING_LEVEL_TEMPLATE_TASKS.ToString())
            {
                if (!endTimeRemoved)
                {
                    description = TryRemoveEndTimeDescription(description, ref endTimeRemoved);
                }

                description = TryRemoveStartTimeDescription(description);
            }

            return description;
        }

        private static string TryRemoveStartTimeDescription(string description)
        {
            int pipeSeperatorIndex = description.LastIndexOf('|');

            if (--pipeSeperatorIndex > 0)
            {
                description = description.Substring(0, pipeSeperatorIndex);
            }

            return description;
        }

        /// <summary>
        /// Removes the last two '|' segments, so "Clean|08:00|09:00" becomes "Clean". Nothing
        /// changes unless the last pipe is at index 2 or later and an earlier pipe exists after
        /// index 0. The description must not be null, or LastIndexOf throws.
        /// </summary>
        private static string TryRemoveEndTimeDescription(string description, ref bool endTimeRemoved)
        {
            int pipeSeperatorIndex = description.LastIndexOf('|');

            // Decrementing moves the backward search start before the last pipe, so the next
            // LastIndexOf finds the pipe before it.
            if (--pipeSeperatorIndex > 0)
            {
                int secondPipeIndex = description.LastIndexOf('|', pipeSeperatorIndex);

                if (secondPipeIndex > 0)
                {
                    description = description.Substring(0, secondPipeIndex);
                    endTimeRemoved = true;
                }
            }

            return description;
        }

        private static async Task SendTaskListReceivedEventAsync(int numberOfTasks)
        {
            // The method yields to its caller before tracking, so the event is recorded after the
            // caller's await resumes rather than inline.
            await Task.Yield();
            AnalyticsService.Instance.TrackEvent(new TaskListReceivedEvent(numberOfTasks));
        }

        /// <summary>
        /// Sets tasks local notifications.
        /// </summary>
        /// <param name="tasks">Running tasks.</param>
        private void SetLocalNotifications(IEnumerable<TaskDBModel> tasks)
        {
            // When no ILocalNotificationService is registered, no notifications are cancelled or
            // set.
            if (LocalNotificationService != null)
            {
                // All existing task notifications are cancelled first, so tasks missing from the
                // new list lose their reminders.
                LocalNotificationService.CancelAllTaskNotifications();

                foreach (TaskDBModel task in tasks.Where(x => x.DueDateTime != DateTime.Now).OrderByDescending(x => x.Name))
                {
                    DateTime now = DateTime.Now;
                    // One 'now' is used for all three offsets. For a task due in 40 minutes (2400
                    // s), the 30-minute reminder fires in 600 s, the 15-minute one in 1500 s, and
                    // the overdue notice in 2400 s.
                    var seconds = (task.DueDateTime - now).TotalSeconds;
                    // The comparison is strict, so a task due in exactly 30 minutes gets no
                    // 30-minute reminder.
                    if (seconds > 30 * 60)
                    {
                        var seconds30Min = (task.DueDateTime.AddSeconds(-30 * 60) - now).TotalSeconds;
                        LocalNotificationService.SetTaskNotification(
                            task.Id,
                            string.Format(CultureInfo.InvariantCulture, MobileResources.ReminderTitle, task.Name),
                            string.Format(CultureInfo.InvariantCulture, MobileResources.ReminderText, 30, task.Description),
                            seconds30Min,
                            task.Name,
                            TaskState.Normal);
                    }

                    if (seconds > 15 * 60)
                    {
                        var seconds15Min = (task.DueDateTime.AddSeconds(-15 * 60) - now).TotalSeconds;
                        LocalNotificationService.SetTaskNotification(
                            task.Id,
                            string.Format(CultureInfo.InvariantCulture, MobileResources.ReminderTitle, task.Name),
                            string.Format(CultureInfo.InvariantCulture, MobileResources.ReminderText, 15, task.Description),
                            seconds15Min,
                            task.Name,
                            TaskState.Critical);
                    }

                    // A task that is already due gets no notification at all.
                    if (seconds > 0)
                    {
                        LocalNotificationService.SetTaskNotification(
                            task.Id,
                            string.Format(CultureInfo.InvariantCulture, MobileResources.OverdueTitle, task.Name),
                            string.Format(CultureInfo.InvariantCulture, MobileResources.OverdueText, task.Description),
                            seconds,
                            task.Name,
                            TaskState.Overdue);
                    }
                }
            }
        }
    }
}
