/*
 * SSO login request body: the SAML response plus inherited app keys and timestamp.
 */
namespace Common.Api.Models.Login
{
    public class SsoLoginApiModel : BaseLoginApiModel
    {
        public SsoLoginApiModel(string samlResponse)
        {
            SamlResponse = samlResponse;
        }

        public string SamlResponse { get; set; }
    }
}
