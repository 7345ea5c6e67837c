/*
 * Helps with logging out: a static call resets shared app settings to their logged-out values, and
 * an instance tells the wearable of the new state.
 */
using RealTime.Wearable;
using Xamarin.Forms;

namespace RealTime.Helpers
{
    public class LogoutHelper
    {
        protected IWearableCommunicationService WearableCommunicationService { get; }

        public LogoutHelper()
        {
            // On other platforms the service stays null, so SendStateToWearable does nothing
            // there.
            if (Device.RuntimePlatform == Device.iOS)
            {
                WearableCommunicationService = DependencyService.Get<IWearableCommunicationService>();
            }
        }

        public static void ResetAppSettings()
        {
            AppSettings.Instance.IsConsolidatedView = false;
            AppSettings.Instance.WearableAppSettings.IsLoggedIn = false;
            AppSettings.Instance.WearableAppSettings.CurrentLocation = default;
            // Unlike the other flags, this one is set to true on reset.
            AppSettings.Instance.IsDetailedStatisticWithFreezingDate = true;
        }

        public void SendStateToWearable()
        {
            WearableCommunicationService?.SendApplicationState();
        }
    }
}
