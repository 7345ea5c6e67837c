/*
 * Answers requests from a wearable device, keyed by string identifiers, with a typed data model.
 * WearableRequestManager.HandleRequestAsync picks a branch by identifier and gets the payload
 * through WearableRequestHelper. It then attaches the current application state from the shared
 * wearable settings. WearableRequestHelper resolves its managers from the running app's container
 * and reads the current location and metrics date from AppSettings.Instance.WearableAppSettings,
 * which every request shares. A request that finds those settings not logged in marks them logged
 * in and sends one usage analytics event.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

using Common.Infrastructure.Interfaces;
using Common.Services;
using RealTime.Analytics;
using RealTime.Managers;
using RealTime.Wearable.Models;

namespace RealTime.Wearable
{
    /// <summary>
    /// String identifiers, compared by value against the identifier passed to HandleRequestAsync.
    /// </summary>
    public static class MessageKeys
    {
        #region Fields

        public static readonly string GetUserState = "GetUserState";
        public static readonly string UserState = "UserState";

        public static readonly string Locations = "Locations";
        public static readonly string ChangeLocation = "ChangeLocation";

        public static readonly string Metrics = "Metrics";

        public static readonly string Tasks = "Tasks";

        public static readonly string RefreshData = "RefreshData";

        #endregion
    }

    public static class WearableRequestManager
    {
        #region Public methods

        /// <summary>
        /// Builds the response for one request. responseModel is set only when identifier is
        /// UserState, Locations, Metrics, Tasks, ChangeLocation or RefreshData, and the application
        /// state is then filled in on it. arg is read only for ChangeLocation.
        /// </summary>
        public static async Task<object> HandleRequestAsync(string identifier, object arg)
        {
            IWearableDataModel responseModel = null;
            var needToCheckInternetConnection = false;

            // This is a separate if, not part of the else-if chain below. UserState matches none
            // of those keys, so its Data stays false. Only the application state, read after an
            // internet check, carries information.
            if (identifier == MessageKeys.UserState)
            {
                responseModel = new WearableDataModel<bool>();
                needToCheckInternetConnection = true;
            }

            if (identifier == MessageKeys.Locations)
                responseModel = new WearableDataModel<IEnumerable<LocationModel>> { Data = WearableRequestHelper.GetLocations() };

            else if (identifier == MessageKeys.Metrics)
                responseModel = new WearableDataModel<IEnumerable<MetricModel>>
                {
                    Data = AppSettings.Instance.WearableAppSettings.IsConsolidatedView
                        ? await WearableRequestHelper.GetConsolidatedMetrics().ConfigureAwait(false)
                        : await WearableRequestHelper.GetMetrics().ConfigureAwait(false)
                };

            else if (identifier == MessageKeys.Tasks)
                responseModel = new WearableDataModel<IEnumerable<TaskModel>> { Data = WearableRequestHelper.GetTasks() };

            else if (identifier == MessageKeys.ChangeLocation)
            {
                // arg is read through its string form with invariant culture, so a boxed 42 and
                // the string "42" both give 42. With no arg, the current location key is passed
                // again.
                var locationId = arg != null
                    ? Convert.ToInt64(arg.ToString(), System.Globalization.CultureInfo.InvariantCulture)
                    : AppSettings.Instance.WearableAppSettings.CurrentLocation.Key;

                responseModel = new WearableDataModel<bool> { Data = await WearableRequestHelper.ChangeLocation(locationId).ConfigureAwait(false) };
            }

            else if (identifier == MessageKeys.RefreshData)
                responseModel = new WearableDataModel<bool> { Data = await WearableRequestHelper.RefreshData().ConfigureAwait(false) };

            // This is read after the payload call, so any settings change made by that call is
            // already in place when the state is built.
            responseModel.ApplicationStateModel = WearableRequestHelper.GetApplicationState(needToCheckInternetConnection);

            // The analytics event fires only on a request that finds the flag false, so it is sent
            // once per reset of IsLoggedIn.
            if (!AppSettings.Instance.WearableAppSettings.IsLoggedIn)
            {
                AppSettings.Instance.WearableAppSettings.IsLoggedIn = true;
                AnalyticsService.Instance.TrackEvent(new AppleWatchUsageEvent());
            }

            return responseModel;
        }

        #endregion
    }

    public static class WearableRequestHelper
    {
        #region Properties

        /// <summary>
        /// Each access resolves the manager again from the current Xamarin.Forms application's
        /// container, cast through the UI BaseApp to the common BaseApp. Nothing is cached.
        /// </summary>
        static WearableManager WearableManager => ((Common.BaseApp)(Common.UI.BaseApp)Xamarin.Forms.Application.Current).Container.Resolve<WearableManager>();
        static MetricManager MetricManager => ((Common.BaseApp)(Common.UI.BaseApp)Xamarin.Forms.Application.Current).Container.Resolve<MetricManager>();
        static ISyncManager SyncManager => ((Common.BaseApp)(Common.UI.BaseApp)Xamarin.Forms.Application.Current).Container.Resolve<ISyncManager>();

        #endregion

        #region Public methods

        /// <summary>
        /// The optional internet check runs before the shared wearable settings are read into the
        /// returned model.
        /// </summary>
        public static Models.ApplicationStateModel GetApplicationState(bool checkInternet = false)
        {
            if (checkInternet)
                WearableManager.CheckInternetConnectionForWearable();

            return AppSettings.Instance.WearableAppSettings.GetApplicationStateModel();
        }

        public static IEnumerable<Models.LocationModel> GetLocations()
        {
            return WearableManager.GetLocationsForWearable();
        }

        public static async Task<IEnumerable<Models.MetricModel>> GetMetrics()
        {
            var locationId = AppSettings.Instance.WearableAppSettings.CurrentLocation.Key;
            IEnumerable<Models.MetricModel> metrics = MetricManager.GetMetricsForWearable(locationId);

            // With no metrics on hand for the location, statistics are loaded (passing true) and
            // the lookup is repeated. A failed load returns null rather than an empty list. When
            // metrics already exist, only the internet check runs.
            if (!metrics.Any())
            {
                var result = await MetricManager.LoadStatisticsAsync(locationId, true).ConfigureAwait(false);

                if (!result)
                    return null;

                metrics = MetricManager.GetMetricsForWearable(locationId);
            }
            else
            {
                WearableManager.CheckInternetConnectionForWearable();
            }

            return metrics;
        }

        public static async Task<IEnumerable<Models.MetricModel>> GetConsolidatedMetrics()
        {
            // Only the date part of DateForMetrics is passed, so any time of day is dropped.
            var metrics = await MetricManager.GetConsolidatedMetricsForWearable(
                AppSettings.Instance.WearableAppSettings.CurrentLocation.Key,
                AppSettings.Instance.WearableAppSettings.DateForMetrics.Date)
                .ConfigureAwait(false);

            return metrics;
        }

        public static IEnumerable<Models.TaskModel> GetTasks()
        {
            // The internet check runs before the tasks for the current location are read.
            WearableManager.CheckInternetConnectionForWearable();
            return WearableManager.GetTasksForWearable(AppSettings.Instance.WearableAppSettings.CurrentLocation.Key);
        }

        public static async Task<bool> ChangeLocation(long locationId)
        {
            // A sync runs only when the location was set. The returned value reports the location
            // change alone, not the sync outcome.
            var result = await WearableManager.SetLocationAsyncForWearable(locationId).ConfigureAwait(false);

            if (result)
                await SyncManager.RunSyncDataAsync(true).ConfigureAwait(false);

            return result;
        }

        public static async Task<bool> RefreshData()
        {
            // The result is true only if the statistics load and the following sync both succeed.
            // A failed load skips the sync.
            var result = await MetricManager.LoadStatisticsAsync(AppSettings.Instance.WearableAppSettings.CurrentLocation.Key, true).ConfigureAwait(false);

            if (result)
                result = await SyncManager.RunSyncDataAsync(false).ConfigureAwait(false);

            return result;
        }

        #endregion
    }
}
