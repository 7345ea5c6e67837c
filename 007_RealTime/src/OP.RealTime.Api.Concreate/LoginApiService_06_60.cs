/*
 * Overrides the token-taking logout so that ResetAppSettings runs before the server call and
 * SendStateToWearable runs after it, returning the base result as is.
 */
using System;
using System.Threading.Tasks;
using Common.Api.Abstract;
using Common.Api.Concreate;
using RealTime.Helpers;

namespace RealTime.Api.Concrete
{
    public class LoginApiService_06_60 : Common.Api.Concreate.LoginApiService_06_60
    {
        protected LogoutHelper LogoutHelper { get; }

        public LoginApiService_06_60(LogoutHelper logoutHelper)
        {
            LogoutHelper = logoutHelper;
        }

        public override async Task<bool> LogOutAsync(string token)
        {
            LogoutHelper.ResetAppSettings();

            // Settings are already reset here, even when the server logout returns false or
            // throws.
            var result = await base.LogOutAsync(token).ConfigureAwait(false);

            LogoutHelper.SendStateToWearable();

            return result;
        }
    }
}
