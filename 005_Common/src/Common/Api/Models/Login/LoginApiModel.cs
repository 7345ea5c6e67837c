/*
 * Login request body: username and password plus inherited app keys.
 */
namespace Common.Api.Models.Login
{
    public class LoginApiModel : BaseLoginApiModel
    {
        public string Username { get; set; }
        public string Password { get; set; }
    }
}
