/*
 * Reads and writes the conditions-of-use and privacy-notice links on the shared BaseAppSettings
 * instance, so every provider instance sees the same values.
 */
using Common.Infrastructure.AppState;
using Common.Infrastructure.Interfaces;

namespace Common.Infrastructure
{
    public class AppLinksProvider : IAppLinksProvider
    {
        public string ConditionsOfUseLink => BaseAppSettings.Instance.ConditionsOfUseLink;

        public string PrivacyNoticeLink => BaseAppSettings.Instance.PrivacyNoticeLink;

        /// <summary>
        /// Overwrites both links together in one call.
        /// </summary>
        public void SetLinks(string conditionsOfUseLink, string privacyNoticeLink)
        {
            BaseAppSettings.Instance.ConditionsOfUseLink = conditionsOfUseLink;
            BaseAppSettings.Instance.PrivacyNoticeLink = privacyNoticeLink;
        }
    }
}
