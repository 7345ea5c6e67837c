using Abbi.IO.Abbisdk;

using Common.Infrastructure.Interfaces;

using Plugin.CurrentActivity;

[assembly: Xamarin.Forms.Dependency(typeof(Common.Droid.DependencyServices.RalbeTiaService))]

namespace Common.Droid.DependencyServices
{
    /// <summary>
    /// Service for integrating with RalbeTia analytics
    /// </summary>
    public class RalbeTiaService : IRalbeTiaService
    {
        private static string AppId { get; set; }

        private static string SecretKey { get; set; }

        /// <summary>
        /// Initializes the RalbeTia API
        /// </summary>
        /// <param name="appId">AppId of RalbeTia application</param>
        /// <param name="appSecretKey">The latest secret key</param>
        public void Initialize(string appId, string appSecretKey)
        {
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
