/*
 * Holds RealTime's process-wide settings as a singleton that the shared base creates through a
 * factory set in the static constructor. The private constructor starts the task and metric dates
 * at today's date and creates fresh wearable settings, and the database file path sits under the
 * app's local directory.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Common;
using Common.Infrastructure.AppState;
using Common.Resources;
using RealTime.Enums;

namespace RealTime
{
    public class AppSettings : BaseAppSettings
    {
        #region Ctor

        static AppSettings()
        {
            // Lets the base class create the single instance on demand while the constructor stays
            // private.
            InitInstanceFunc = () => new AppSettings();
        }

        private AppSettings()
        {
            DateForTasks = DateForMetrics = DateTime.Today;

            WearableAppSettings = new WearableAppSettings();
        }

        #endregion

        #region Properties

        /// <summary>
        /// Uses a soft cast, so it returns null if the base instance is not an AppSettings.
        /// </summary>
        public static AppSettings Instance => BaseAppSettings.Instance as AppSettings;

        /// <summary>
        /// Static, so it lives outside the settings instance and is shared process-wide.
        /// </summary>
        public static long SelectedTaskId { get; set; }

        /// <summary>
        /// For example, a local directory of "/data" gives "/data/realtime.sqlite".
        /// </summary>
        public override string DBConnectionPath => Path.Combine(BaseApp.LocalDirectory, "realtime.sqlite");

        public DateTime DateForMetrics { get; set; }

        public DateTime CurrentDateTimeFromServer { get; set; }

        /// <summary>
        /// Until set, holds the default pair of key 0 and a null name.
        /// </summary>
        public KeyValuePair<long, string> SelectedMetricLocation { get; set; }

        public KeyValuePair<long, string> SelectedNode { get; set; }

        public bool IsConsolidatedView { get; set; }

        public bool IsAllMetricsAdded { get; set; }

        public DateTime LastTaskSyncDateTime { get; set; }

        public DateTime DateForTasks { get; set; }

        public bool IsManualUpdate { get; set; }

        public bool IsAllNodesDownloaded { get; set; }

        public bool IsHierarchiesAvailable { get; set; }

        public bool IsEditModeEnabledOnHomePage { get; set; }

        public bool IsDetailedModeEnabledOnHomePage { get; set; }

        public bool IsDetailedStatisticWithFreezingDate { get; set; }

        public bool IsCurrencyUpdated { get; set; }

        public bool IsMoveToLastPage { get; set; }

        public MetricType CurrentMetricType { get;set;}

        public WearableAppSettings WearableAppSettings { get; set; }
        #endregion
    }
}
