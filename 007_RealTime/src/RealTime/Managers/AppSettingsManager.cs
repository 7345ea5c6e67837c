/*
 * Copies the chosen location's number and date formats into the wearable settings and resets the
 * stored task and node sync state. It then restarts network status checking through the injected
 * sync manager.
 */
using System;
using Common.Infrastructure.Interfaces;

namespace RealTime.Managers
{
    public class AppSettingsManager : IAppSettingsManager
    {
        #region Properties

        protected ISyncManager SyncManager { get; }

        #endregion

        #region Constructors

        public AppSettingsManager(ISyncManager syncManager)
        {
            SyncManager = syncManager;
        }

        #endregion

        #region Methods

        /// <summary>
        /// The wearable values are filled in before NeedToReload is raised, so anything reading
        /// that flag sees the new location's values; clearing IsAllNodesDownloaded and
        /// LastTaskSyncDateTime makes earlier sync progress no longer count.
        /// </summary>
        public void LocationIsSet()
        {
            AppSettings.Instance.WearableAppSettings.CurrentLocation = AppSettings.Instance.CurrentLocation;
            AppSettings.Instance.WearableAppSettings.NumberFormat = AppSettings.Instance.NumberFormat;
            AppSettings.Instance.WearableAppSettings.DateFormat = AppSettings.Instance.LocationDateFormat;
            AppSettings.Instance.WearableAppSettings.NeedToReload = true;
            AppSettings.Instance.IsAllNodesDownloaded = false;
            AppSettings.Instance.LastTaskSyncDateTime = default;
            AppSettings.Instance.DateForTasks = DateTime.Today;
            AppSettings.Instance.NeedToCheckConnectionStatus = false;
            
            SyncManager.RunNetworkStatusChecking();
        }
        #endregion
    }
}
