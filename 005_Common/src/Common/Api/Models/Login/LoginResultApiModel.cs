/*
 * A login result that adds to the base result the locations, site info, session state, legal
 * texts, per-application subscriptions, company type and an OCR flag.
 */
using System.Collections.Generic;
using Common.Enums;
using Newtonsoft.Json;

namespace Common.Api.Models.Login
{
    public class LoginResultApiModel : SimpleResultApiModel<BaseApiContentMap>
    {
        public IList<LocationApiModel> LoginLocations { get; set; }
        public SiteInfo SiteInfo { get; set; }
        public ApiSessionState SessionState { get; set; }
        public string ApplicationShortVersion { get; set; }
        public string PrivacyNotice { get; set; }
        public string ConditionsOfUse { get; set; }
        public Dictionary<ApplicationType, bool> Subscriptions { get; set; }
        public CompanyType? CompanyType { get; set; }
        public bool IsOCREnabled { get; set; }

        /// <summary>
        /// True whenever LoginLocations is non-null, even for an empty list; JsonIgnore keeps this
        /// computed value out of JSON.
        /// </summary>
        [JsonIgnore]
        public bool HasMultipleLocations => LoginLocations != null;
    }
}
