/*
 * Login result that adds the username for SSO sign-in.
 */
namespace Common.Api.Models.Login
{
    public class SsoLoginResultApiModel : LoginResultApiModel
    {
        public string Username { get; set; }
    }
}
