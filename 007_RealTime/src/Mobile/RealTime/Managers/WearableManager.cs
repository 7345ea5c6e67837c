/*
 * Connects the phone app to a wearable by providing location and task lists, switching location,
 * and publishing an application state. All results are written into
 * AppSettings.Instance.WearableAppSettings, which is the state shared by these methods.
 * SetConnectionStateForWearable is the single place that maps a current location, a session flag
 * and a success flag to that state. It is called after a location change and after a reachability
 * check. The communication service used to push the state out is resolved only on iOS.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using Common.Api.Abstract;
using Common.Api.Interfaces;
using Common.Enums;
using Common.Helpers;
using Common.Infrastructure.DataServices.Interfaces;
using RealTime.DB.Concrete;
using RealTime.DB.Models;
using RealTime.Wearable;
using RealTime.Wearable.Enums;
using RealTime.Wearable.Models;
using Xamarin.Forms;

namespace RealTime.Managers
{
    public class WearableManager
    {
        protected ILoginApiService LoginApiService { get; }
        protected TaskDBService TaskDBService { get; }
        protected ILocationsService LocationsService { get; }
        protected IWearableCommunicationService WearableCommunicationService { get; }

        public WearableManager(ILoginApiService loginApiService, TaskDBService taskDBService, ILocationsService locationsService)
        {
            LoginApiService = loginApiService;
            TaskDBService = taskDBService;
            LocationsService = locationsService;
            // On other platforms the property stays null, and OnApplicationTerminated guards for
            // that.
            if (Device.RuntimePlatform == Device.iOS)
            {
                WearableCommunicationService = DependencyService.Get<IWearableCommunicationService>();
            }
        }

        /// <summary>
        /// The checks run in priority order. No current location (key 0) gives NotLoggedIn, even
        /// when the call also failed. Otherwise an expired session outranks a failed request:
        /// location 5 with success false and isSessionExpired true yields SessionExpired.
        /// </summary>
        public static void SetConnectionStateForWearable(bool success, bool isSessionExpired)
        {
            if (AppSettings.Instance.CurrentLocation.Key == 0)
            {
                AppSettings.Instance.WearableAppSettings.ApplicationState = RealTime.Wearable.Enums.ApplicationState.NotLoggedIn;
                return;
            }

            if (isSessionExpired)
            {
                AppSettings.Instance.WearableAppSettings.ApplicationState = RealTime.Wearable.Enums.ApplicationState.SessionExpired;
                return;
            }

            if (!success)
            {
                AppSettings.Instance.WearableAppSettings.ApplicationState = RealTime.Wearable.Enums.ApplicationState.NoInternet;
                return;
            }

            AppSettings.Instance.WearableAppSettings.ApplicationState = RealTime.Wearable.Enums.ApplicationState.Ok;
        }

        /// <summary>
        /// Being async void, it cannot be awaited, so callers cannot wait for the state to update.
        /// Online maps to Ok when a location is set; any other status maps to NoInternet.
        /// </summary>
        public static async void CheckInternetConnectionForWearable()
        {
            var result = await ApiService.CheckServerReachabilityAsync(5000).ConfigureAwait(false);
            var success = result == NetworkStatus.Online;
            SetConnectionStateForWearable(success, false);
        }

        public IEnumerable<LocationModel> GetLocationsForWearable()
        {
            // Only Id and Name are copied into the wearable location models.
            return LocationsService.GetAllLocations(null, null).Select(x => new LocationModel { Id = x.Id, Name = x.Name });
        }

        public IEnumerable<TaskModel> GetTasksForWearable(long locationId)
        {
            // Tasks are ordered by due time, earliest first, before mapping. The mapping needs an
            // AutoMapper configuration from TaskDBModel to TaskModel.
            var tasks = TaskDBService.GetTasks(locationId).OrderBy(x => x.DueDateTime);
            var result = AutoMapper.Mapper.Map<IEnumerable<TaskDBModel>, IEnumerable<TaskModel>>(tasks);
            return result;
        }

        public async Task<bool> SetLocationAsyncForWearable(long locationId)
        {
            var result = await LoginApiService.SetLocationAsync(locationId, true).ConfigureAwait(false);
            // The wearable's settings change only on success; a failed call leaves the previous
            // location and formats in place.
            if (result.Success)
            {
                var session = result.SessionState;
                AppSettings.Instance.WearableAppSettings.CurrentLocation = new KeyValuePair<long, string>(locationId, session.LocationName);
                AppSettings.Instance.WearableAppSettings.NumberFormat = NumberFormatHelper.GetNumberFormatInfo(session.CurrencySymbol, session.DecimalPoint, session.GroupingSeparator, "en-US");
                // An empty or null session date format falls back to the device culture's short
                // date pattern.
                AppSettings.Instance.WearableAppSettings.DateFormat = string.IsNullOrEmpty(session.DateFormat) ? CultureInfo.CurrentCulture.DateTimeFormat.ShortDatePattern : session.DateFormat;
                AppSettings.Instance.IsManualUpdate = true;
            }

            // The state is updated on both outcomes. An unauthorized result is reported as
            // SessionExpired rather than NoInternet.
            SetConnectionStateForWearable(result.Success, result.IsUnauthorized);
            return result.Success;
        }

        public void OnApplicationTerminated()
        {
            // Resetting to the default pair sets the location key to 0, so a later
            // SetConnectionStateForWearable call reports NotLoggedIn.
            AppSettings.Instance.WearableAppSettings.CurrentLocation = default(KeyValuePair<long, string>);
            AppSettings.Instance.WearableAppSettings.ApplicationState = RealTime.Wearable.Enums.ApplicationState.Terminated;
            // Null-conditional because the service exists only on iOS.
            WearableCommunicationService?.SendApplicationState();
        }
    }
}
