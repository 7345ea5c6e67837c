/*
 * Routes an Android intent that reaches an activity to one of two handlers. A push notification
 * payload is copied into app settings and passed to the shared push handler; otherwise a view
 * action opens its data URL through the injected navigation handler. The push path is tried first,
 * so the URL path runs only for intents that are not notification taps.
 */
using System.Linq;

using Android.Content;
using Android.OS;

using Common.Droid.ActivityLifecycle.Interfaces;
using Common.Infrastructure;
using Common.Infrastructure.AppState;
using Common.Infrastructure.Interfaces;
using Common.Infrastructure.Interfaces.PushNotifications;

using Xamarin.Forms;

namespace Common.Droid.ActivityLifecycle
{
    public class IntentHandler : IIntentHandler
    {
        protected INavigationUrlHandler NavigationUrlHandler { get; }

        public IntentHandler(INavigationUrlHandler navigationUrlHandler)
        {
            NavigationUrlHandler = navigationUrlHandler;
        }

        public void Handle(Intent intent)
        {
            OnHandleIntent(intent);
        }

        protected virtual bool OnHandleIntent(Intent intent)
        {
            if (intent == null)
            {
                return default;
            }

            // The || short-circuits, so an intent carrying a message id never reaches the URL
            // handler.
            return HandlePushNotification(intent) || HandleNavigationUrl(intent);
        }

        private static bool HandlePushNotification(Intent intent)
        {
            if (!(intent.Extras is Bundle extras))
            {
                return default;
            }

            // Only extras holding the Google message id key count as a notification; any other
            // intent falls through to URL handling.
            if (!extras.ContainsKey(PlatformConstants.GoogleMessageIdBundleKey))
            {
                return default;
            }

            var keys = from key in extras.KeySet()
                       select key;

            BaseAppSettings.Instance.NotificationData = keys.ToDictionary(key => key, extras.GetString);
            ((BaseApp)Application.Current).Container.Resolve<IPushNotificationHandler>().HandleAsync();

            return true;
        }

        private bool HandleNavigationUrl(Intent intent)
        {
            if (intent.Action != Intent.ActionView)
            {
                return default;
            }

            NavigationUrlHandler.Open(intent.DataString);
            return true;
        }
    }
}
