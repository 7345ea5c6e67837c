using System;
using System.Collections.Generic;
using System.Globalization;
using Common.Enums;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Xamarin.Forms;

namespace Common.Infrastructure.AppState
{
    /// <summary>
    ///  App-wide state of the session; the app keeps it as JSON between runs.
    /// </summary>
    public abstract class BaseAppSettings
    {
        private static BaseAppSettings _instance;

        /// <summary>
        ///  Creates the app's own settings; set by the derived class.
        /// </summary>
        protected static Func<BaseAppSettings> InitInstanceFunc { get; set; }

        public static BaseAppSettings Instance
        {
            get => _instance ?? (_instance = InitInstanceFunc?.Invoke());
            set => _instance = value;
        }

        /// <summary>
        ///  Set at each log in: the app then reminds the user of an old OS version.
        /// </summary>
        public static bool ShouldCheckOsVersion { get; set; }

        public static string ApplicationName => Instance?.ApplicationType.ToString();

        public ApplicationType ApplicationType { get; set; }

        [JsonIgnore]
        public bool IsCurrentUserLoggedIn => CurrentLocation.Key != 0;

        public List<string> AllAvailablePermissions { get; set; }

        public bool NeedToCheckConnectionStatus { get; set; }

        public KeyValuePair<long, string> CurrentUser { get; set; }

        public KeyValuePair<long, string> CurrentLocation { get; set; }

        public NumberFormatInfo NumberFormat { get; set; } = (NumberFormatInfo)CultureInfo.CurrentCulture.NumberFormat.Clone();

        public string LocationDateFormat { get; set; } = CultureInfo.CurrentCulture.DateTimeFormat.ShortDatePattern;

        public string LocationCode { get; set; }

        public bool CanShowSelectLocation { get; set; }

        public TimeSpan BusinessDayBeginTime { get; set; }

        public long FranchiseId { get; set; }

        public string ConditionsOfUseLink { get; set; }

        public string PrivacyNoticeLink { get; set; }

        [JsonConverter(typeof(VersionConverter))]
        public Version ZenvaVoCurrentVersion { get; set; }

        public Dictionary<string, string> NotificationData { get; set; }

        public Thickness SafeArea { get; set; }

        public bool IsReadOnlyMode { get; set; }

        [JsonIgnore]
        public virtual string DBConnectionPath => null;
    }
}
