/*
 * SSO configuration result: whether SSO is enabled, plus an enabled flag and a URL for Sp and Idp
 * initiation each.
 */
namespace Common.Api.Models.Login
{
    public class SsoResponseApiModel : BaseResultApiModel
    {
        public bool SsoEnabled { get; set; }
        public string SpInitiationUrl { get; set; }
        public string IdpInitiationUrl { get; set; }
        public bool SpInitiationEnabled { get; set; }
        public bool IdpInitiationEnabled { get; set; }
    }
}
