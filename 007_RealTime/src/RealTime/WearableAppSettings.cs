/*
 * Holds the app state shared with the watch and packs it into an ApplicationStateModel, taking the
 * consolidated-view flag and whether a location can be chosen from AppSettings.Instance at the
 * moment each call is made.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using RealTime.Wearable.Enums;
using RealTime.Wearable.Models;

namespace RealTime
{
    /// <summary>
    /// The state that the watch sees: its location, date, number format and whether the app can answer it.
    /// </summary>
    public class WearableAppSettings
    {
        /// <summary>
        /// Static, so it is one value for the whole process, while every other property belongs to
        /// an instance.
        /// </summary>
        public static bool IsConnected { get; set; }

        public ApplicationState ApplicationState { get; set; }

        public KeyValuePair<long, string> CurrentLocation { get; set; }

        public DateTime DateForMetrics { get; set; } = DateTime.Today;

        public string DateFormat { get; set; }

        public NumberFormatInfo NumberFormat { get; set; }

        public bool IsConsolidatedView => AppSettings.Instance.IsConsolidatedView;

        public bool IsLoggedIn { get; set; }

        public bool NeedToReload { get; set; }

        public ApplicationStateModel GetApplicationStateModel()
        {
            // If CurrentLocation was never set, the default pair gives id 0 and a null name; the
            // date uses DateFormat, or else the current culture's short pattern, but always
            // invariant-culture separators and names.
            return new ApplicationStateModel
            {
                LocationId = CurrentLocation.Key,
                LocationName = CurrentLocation.Value,
                Date = DateForMetrics.ToString(DateFormat ?? CultureInfo.CurrentCulture.DateTimeFormat.ShortDatePattern, CultureInfo.InvariantCulture),
                IsConsolidated = IsConsolidatedView,
                HasManyLocations = AppSettings.Instance.CanShowSelectLocation,
                ApplicationState = ApplicationState
            };
        }
    }
}
