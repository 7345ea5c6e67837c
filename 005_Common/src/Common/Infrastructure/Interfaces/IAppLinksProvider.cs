/*
 * Holds two links; SetLinks replaces both, and the getters read them back.
 */
namespace Common.Infrastructure.Interfaces
{
    public interface IAppLinksProvider
    {
        string ConditionsOfUseLink { get; }

        string PrivacyNoticeLink { get; }

        void SetLinks(string conditionsOfUseLink, string privacyNoticeLink);
    }
}
