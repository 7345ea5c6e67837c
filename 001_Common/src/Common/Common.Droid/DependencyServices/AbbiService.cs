using Abbi.IO.Abbisdk;

using Common.Infrastructure.Interfaces;

using Plugin.CurrentActivity;

[assembly: Xamarin.Forms.Dependency(typeof(Common.Droid.DependencyServices.AbbiService))]

namespace Common.Droid.DependencyServices
{
    /// <summary>
    /// Service for integrating with ABBI analytics
    /// </summary>
    public class AbbiService : IAbbiService
    {
        /// <summary>
        /// Static, so the values stored by Initialize are shared by every instance the dependency
        /// service creates.
        /// </summary>
        private static string AppId { get; set; }

        private static string SecretKey { get; set; }

        /// <summary>
        /// Initializes the ABBI API
        /// </summary>
        /// <param name="appId">AppId of ABBI application</param>
        /// <param name="appSecretKey">The latest secret key</param>
        public void Initialize(string appId, string appSecretKey)
        {
            // Only stores the values; nothing is tracked until Start runs.
            AppId = appId;
            SecretKey = appSecretKey;
        }

        /// <summary>
        /// Track the application flow
        /// </summary>
        /// <param name="userId">The current user email address</param>
        public void Start(string userId)
        {
            ABBI.SetUserId(userId);
            
            // Uses the values from Initialize, so Initialize must run first. Needs a current
            // activity, because the Application is taken from it.
            ABBI.Start(AppId, SecretKey, CrossCurrentActivity.Current.Activity.Application);

            ABBI.SetUserId(userId);
        }

        /// <summary>
        /// Stop tracking the application flow
        /// </summary>
        public void StopService()
        {
            ABBI.Stop();
        }
    }
}
