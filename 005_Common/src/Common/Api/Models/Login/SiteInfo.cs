/*
 * Site and company details; ActiveLanguages is typed object, so its shape isn't fixed here.
 */
namespace Common.Api.Models.Login
{
    public class SiteInfo
    {
        public string EditableLanguageCode { get; set; }
        public string SiteName { get; set; }
        public object ActiveLanguages { get; set; }
        public string CompanyName { get; set; }
        public string CesVersion { get; set; }
    }
}
