using Common;
using Common.Api.Abstract;
using Common.Enums;
using Common.Helpers;
using Common.Infrastructure;
using Common.Infrastructure.AppState;
using Common.Infrastructure.Interfaces;
using Common.Services;
using System;
using System.Threading.Tasks;

namespace RealTime.Managers
{
    /// <summary>
    /// A manager class that synchronizes the data.
    /// </summary>
    public class SyncManager : ISyncManager
    {
        /// <summary>
        /// A delay between checking connection status when checking connection state is required.
        /// </summary>
        private const int ConnectionStatusCheckingInterval = 5000;

        /// <summary>
        /// A minimum number of attempts of checking connection status where the user should be informed about slow connection issues.
        /// </summary>
        private const int AttemptsBeforeNotice = 2;

        /// <summary>
        /// The private variable for the network status checking task.
        /// </summary>
        private Task _networkStatusCheckingTask;

        /// <summary>
        /// Gets the task manager.
        /// </summary>
        /// <value>The task manager.</value>
        protected TaskManager TaskManager { get; }

        /// <summary>Occurs when the task list is updated.</summary>
        public event EventHandler TaskListUpdated;

        /// <summary>
        /// Initializes a new instance of the <see cref="SyncManager" /> class.
        /// </summary>
        /// <param name="taskManager">The task manager.</param>
        public SyncManager(TaskManager taskManager)
        {
            this.TaskManager = taskManager;
        }

        /// <summary>
        /// Gets the network status.
        /// </summary>
        /// <value>The network status.</value>
        public NetworkStatus NetworkStatus { get; private set; }

        /// <summary>
        /// Synchronizes tasks.
        /// </summary>
        /// <param name="shouldCheckServerReachability">if set to <c>true</c> it will cyclically check if the location of a task is reachable.</param>
        /// <returns>A task result indicating whether the method was successful.</returns>
        public async Task<bool> RunSyncDataAsync(bool shouldCheckServerReachability)
        {
            // This runs through the shared UploadManager queue. The result belongs to the whole
            // queued run, which may also include items added by other callers.
            return await UploadManager.UploadAsync(new SyncDataItem(shouldCheckServerReachability, this)).ConfigureAwait(false);
        }

        /// <summary>
        /// Synchronizes the data for the current location.
        /// </summary>
        /// <param name="shouldCheckServerReachability">if set to <c>true</c> it will cyclically check if the location of a task is reachable.</param>
        /// <returns>A task result indicating whether the method was successful.</returns>
        public async Task<bool> SyncDataAsync(bool shouldCheckServerReachability)
        {
            bool result = false;
            if (shouldCheckServerReachability)
            {
                // The flag is only ever switched on here, so a later call with false leaves
                // checking enabled.
                BaseAppSettings.Instance.NeedToCheckConnectionStatus = true;
            }

            // The server is skipped unless the update is manual or the last successful sync is at
            // least ten minutes old. For example, a success at 09:00 means no reload before 09:10.
            if (AppSettings.Instance.IsManualUpdate || (DateTime.Now - AppSettings.Instance.LastTaskSyncDateTime).TotalMinutes >= 10)
            {
                result = await this.TaskManager.LoadTasksAsync().ConfigureAwait(false);
                // Listeners are also notified after a failed load, provided the last successful
                // sync happened today.
                if (result || AppSettings.Instance.LastTaskSyncDateTime > DateTime.Today)
                {
                    this.TaskListUpdated?.Invoke(this, EventArgs.Empty);
                }
            }

            return result;
        }

        /// <summary>
        /// Runs the network status checking.
        /// </summary>
        public void RunNetworkStatusChecking()
        {
            // A Task.Run proxy of an async lambda reports WaitingForActivation while its body
            // runs, so a live loop is not started twice. With no task yet the status is null,
            // which matches neither state, so the first call starts the loop.
            if (_networkStatusCheckingTask?.Status != TaskStatus.Canceled && _networkStatusCheckingTask?.Status != TaskStatus.WaitingForActivation)
            {
                _networkStatusCheckingTask = CheckNetworkStatusAsync();
            }
        }

        /// <summary>
        /// Returns a value indicating whether the synchronization of data should be executed.
        /// </summary>
        /// <returns><c>true</c>, if should execute data synchronization, otherwise <c>false</c>.</returns>
        public bool HasChanges()
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Synchronizes data when connection state is suitable.
        /// </summary>
        /// <returns>The task.</returns>
        private Task CheckNetworkStatusAsync()
        {
            return Task.Run(async () =>
            {
                int attempts = 0;

                while (true)
                {
                    // The delay comes first, so the first check happens five seconds after the
                    // loop starts.
                    await Task.Delay(ConnectionStatusCheckingInterval).ConfigureAwait(false);
                    // While the flag is off, the loop keeps waking every five seconds without
                    // contacting the server.
                    if (BaseAppSettings.Instance.NeedToCheckConnectionStatus == false)
                    {
                        continue;
                    }

                    var oldStatus = this.NetworkStatus;
                    // The polling interval also serves as the timeout in milliseconds for the
                    // reachability check.
                    this.NetworkStatus = await ApiService.CheckServerReachabilityAsync(ConnectionStatusCheckingInterval).ConfigureAwait(false);

                    if (oldStatus != this.NetworkStatus)
                    {
                        attempts = 0;
                    }

                    if (this.NetworkStatus == NetworkStatus.Online)
                    {
                        // Each Online check enqueues a sync, but SyncDataAsync still skips the
                        // server within ten minutes of the last success.
                        if (await RunSyncDataAsync(false).ConfigureAwait(false) && attempts < AttemptsBeforeNotice)
                        {
                            attempts = AttemptsBeforeNotice;
                        }
                    }
                }
            });
        }

        /// <summary>
        /// The sync data item.
        /// </summary>
        protected class SyncDataItem : IQueueItem
        {
            /// <summary>Determines whether the task location should be checked for reachability.</summary>
            private readonly bool _shouldCheckServerReachability;

            /// <summary>
            /// Gets the synchronize manager.
            /// </summary>
            /// <value>The synchronize manager.</value>
            protected ISyncManager SyncManager { get; }

            /// <summary>
            /// Initializes a new instance of the <see cref="SyncDataItem"/> class.
            /// </summary>
            /// <param name="shouldCheckServerReachability">if set to <c>true</c> it will cyclically check if the location of a task is reachable.</param>
            /// <param name="syncManager">The sync manager.</param>
            public SyncDataItem(bool shouldCheckServerReachability, ISyncManager syncManager)
            {
                _shouldCheckServerReachability = shouldCheckServerReachability;
                this.SyncManager = syncManager;
            }

            /// <summary>Gets the unique identifier.</summary>
            /// <value>The identifier.</value>
            public virtual long Id { get { return 0; } }

            /// <summary>
            /// Gets or sets the item state.
            /// </summary>
            /// <value>The item state.</value>
            public UploadItemState State { get; set; }

            /// <summary>
            /// Executes this instance.
            /// </summary>
            /// <returns>A task result indicating whether the method was successful.</returns>
            public async Task<bool> Execute()
            {
                return await this.SyncManager.SyncDataAsync(_shouldCheckServerReachability).ConfigureAwait(false);
            }
        }
    }
}
