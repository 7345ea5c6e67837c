/*
 * Overrides the base logout so that ResetAppSettings runs before the server logout and
 * SendStateToWearable runs after it, then returns the base result unchanged.
 */
using System;
using System.Threading.Tasks;
using Common.Api.Abstract;
using Common.Api.Concreate;
using RealTime.Helpers;

namespace RealTime.Api.Concrete
{
    public class LoginApiService : Common.Api.Concreate.LoginApiService
    {
        protected LogoutHelper LogoutHelper { get; }

        public LoginApiService(LogoutHelper logoutHelper)
        {
            LogoutHelper = logoutHelper;
        }

        public override async Task<bool> LogOutAsync()
        {
            LogoutHelper.ResetAppSettings();

            // ConfigureAwait(false) lets SendStateToWearable resume on a thread-pool thread rather
            // than on the caller's context.
            var result = await base.LogOutAsync().ConfigureAwait(false);

            LogoutHelper.SendStateToWearable();

            return result;
        }
    }
}
