/*
 * Base class for analytics events. When an event is built, it records the server URL, the current
 * location name and the user id; the device id is fetched again on each read. GetProperties turns
 * the event into string pairs by serializing it with Json.NET and reading the result back. Name
 * and Measurements are left out by JsonIgnore, and a derived type's own public properties are
 * included because the runtime type is serialized.
 */
using System.Collections.Generic;
using System.Linq;
using Autofac;
using Common.Api.Abstract;
using Common.Infrastructure.Interfaces;
using Newtonsoft.Json;
using Xamarin.Forms;
using System.Globalization;
using Common.Infrastructure.DataServices.Interfaces;

namespace Common.Analytics
{
    public class AnalyticsEvent
    {
        [JsonIgnore]
        public string Name { get; }

        /// <summary>
        /// Json.NET skips properties whose getter is not public, so Label shapes GetLabelText but
        /// does not appear in GetProperties.
        /// </summary>
        public string Label { private get; set; }

        public string ServerUrl { get; set; }

        public string LocationName { get; set; }

        public string UserID { get; set; }

        public string DeviceId => DependencyService.Get<IDeviceInfo>()?.GetDeviceId();

        [JsonIgnore]
        public Dictionary<string, double> Measurements { get; }

        protected AnalyticsEvent(string name)
        {
            Name = name;
            Measurements = new Dictionary<string, double>();
            ServerUrl = ApiService.ServerUrl;
            LocationName = Infrastructure.AppState.BaseAppSettings.Instance.CurrentLocation.Value;
            // Interpolation turns a null user into an empty string rather than null, and
            // GetProperties then drops it as blank.
            UserID = $"{((BaseApp)Application.Current).Container.Resolve<ILoginService>().CurrentUser?.UserId}";
        }

        public static string GetBaseAnalyticsInfo()
        {
            // Server URL, location and user each fall back to N/A, but the device id has no
            // fallback and may show as empty.
            return "Server Url: " + (ApiService.ServerUrl ?? "N/A") +
                "\nLocation Name: " + (((BaseApp)Application.Current).Container.Resolve<ILocationsService>().GetCurrentLocation()?.Name ?? "N/A") +
                "\nUserID: " + ((((BaseApp)Application.Current).Container.Resolve<ILoginService>().CurrentUser?.UserId.ToString(CultureInfo.InvariantCulture) ?? "N/A")) +
                "\nDeviceID: " + (DependencyService.Get<IDeviceInfo>()?.GetDeviceId());
        }

        public Dictionary<string, string> GetProperties()
        {
            var rawJson = JsonConvert.SerializeObject(this);
            var properties = JsonConvert.DeserializeObject<Dictionary<string, string>>(rawJson);
            // Null, empty and whitespace values are collected first and removed afterwards,
            // because a dictionary cannot be changed while it is being enumerated.
            var emptyProps = properties.Where(p => string.IsNullOrWhiteSpace(p.Value)).Select(p => p.Key).ToList();
            emptyProps.ForEach(p => properties.Remove(p));
            return properties;
        }

        /// <summary>
        /// With no Label set, the label falls back to the user id captured at construction.
        /// </summary>
        public virtual string GetLabelText() => Label ?? UserID;

        public virtual long GetValue() => 0;
    }
}
