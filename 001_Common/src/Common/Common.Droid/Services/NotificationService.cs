/*
 * Manages Firebase Cloud Messaging on Android. It keeps the FCM token in private shared
 * preferences, renews the token when the app version changes, asks for the notification permission
 * on newer systems, and opens settings or URL screens. Initialize starts the permission request
 * and a background version check. That check either deletes the token or requests it, and both
 * Firebase tasks report back to OnComplete on this object. OnComplete then asks for a fresh token
 * after a deletion or stores a received one, so a version change ends with a new token saved.
 */
using System;
using System.Linq;
using System.Net.Mime;
using System.Threading;
using System.Threading.Tasks;

using Android;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Gms.Tasks;
using Android.Net;
using Android.OS;
using Android.Runtime;
using Android.Util;

using AndroidX.Core.App;
using AndroidX.Core.Content;

using Firebase.Messaging;

using Common.Analytics;
using Common.Infrastructure;
using Common.Infrastructure.Services.Interfaces;

using Xamarin.Forms;
using Xamarin.Essentials;

using Microsoft.AppCenter.Crashes;

using ActivityFlags = Android.Content.ActivityFlags;

[assembly: Xamarin.Forms.Dependency(typeof(Common.Droid.DependencyService.NotificationService))]

namespace Common.Droid.DependencyService
{
    /// <summary>
    /// Service for working with Push Notifications on Android
    /// </summary>
    public class NotificationService : Java.Lang.Object, INotificationService, IOnCompleteListener
    {
        /// <summary>
        /// Name of the private preferences file that holds both the token and the last seen app
        /// version.
        /// </summary>
        internal const string KeyGroupName = "MobileSyrofen";
        internal const string FirebaseTokenKey = "FirebaseTokenKey";
        internal const string AppVersionNameKey = "AppVersionNameKey";

        /// <summary>
        /// Property takes/returns token from local storage
        /// </summary>
        public string FCMToken
        {
            // An empty string means no token has been stored yet, or it was cleared after a
            // version change.
            get => Context.GetSharedPreferences(KeyGroupName, FileCreationMode.Private).GetString(FirebaseTokenKey,
                string.Empty);
            set
            {
                var editor = Context.GetSharedPreferences(KeyGroupName, FileCreationMode.Private).Edit();
                editor.PutString(FirebaseTokenKey, value);
                // Commit writes synchronously, so the token is on disk before the setter returns.
                editor.Commit();
            }
        }

        /// <summary>
        /// Current application context
        /// </summary>
        private static Context Context => Android.App.Application.Context;

        /// <summary>
        /// AutoInitEnabled is an FCM delivery mechanism for enabling token
        /// regeneration and invalidation of the old token upon app update.
        ///
        /// Initialize notification service (SetAutoInitEnabled - send token to server when app was updated).
        /// </summary>
        public void Initialize()
        {
            FirebaseMessaging.Instance.AutoInitEnabled = true;

            // The full System.Threading.Tasks name avoids a clash with the imported
            // Android.Gms.Tasks.Task. The permission request runs in the background, and
            // Initialize does not read its result.
            System.Threading.Tasks.Task.Run(RequestPushNotificationsPermissionsIfNeeded);
            
            // Version lookup and preference access run on a pool thread, off the calling thread.
            ThreadPool.QueueUserWorkItem(state =>
            {
                var versionName = Context.PackageManager.GetRelatedToSDKPackageInfo(Context.PackageName,
                    PackageInfoFlags.MetaData).VersionName;
                var sharedPreference = Context.GetSharedPreferences(KeyGroupName, FileCreationMode.Private);
                try
                {
                    var lastAppVersion = sharedPreference.GetString(AppVersionNameKey, string.Empty);
                    // On first launch the stored version is empty, so any non-empty version name
                    // takes the delete path. Stored "1.0" against current "1.1" also deletes the
                    // token.
                    if (!lastAppVersion.Equals(versionName, StringComparison.CurrentCultureIgnoreCase))
                    {
                        FirebaseMessaging.Instance.DeleteToken().AddOnCompleteListener(this);
                        // The stored token is cleared at once; OnComplete later requests and saves
                        // the replacement.
                        FCMToken = string.Empty;
                    }
                    else
                    {
                        FirebaseMessaging.Instance.AutoInitEnabled = true;
                        FirebaseMessaging.Instance.GetToken().AddOnCompleteListener(this);
                    }
                }
                finally
                {
                    // The current version is saved even if the branch above throws, so the next
                    // launch compares against it.
                    var editor = sharedPreference.Edit();
                    editor.PutString(AppVersionNameKey, versionName ?? string.Empty);
                    editor.Commit();
                }
            });
        }

        /// <inheritdoc />
        public NotificationSettings GetSettings()
        {
            var nonSettings = new NotificationSettings {IsEnabled = false};
            var areEnabled = NotificationManagerCompat.From(Context).AreNotificationsEnabled();
            if (!areEnabled)
            {
                return nonSettings;
            }

            // Only the app-wide switch is checked; when it is on, alert, badge and sound are all
            // reported as enabled.
            var applicationSettings = new NotificationSettings {IsEnabled = true, Types = NotificationType.Alert | NotificationType.Badge | NotificationType.Sound};
            return applicationSettings;
        }

        /// <inheritdoc />
        public void OpenSystemSettings()
        {
            using (var intent = new Intent("android.settings.APP_NOTIFICATION_SETTINGS"))
            {
                intent.AddFlags(ActivityFlags.NewTask);
                // The package extra tells the settings screen which app's notification settings to
                // show.
                intent.PutExtra("android.provider.extra.APP_PACKAGE", Context.PackageName);
                
                var activity = MainApplication.GetCurrentActivity();
                activity?.StartActivity(intent);
            }
        }

        /// <inheritdoc />
        public void OpenUrl(string url)
        {
            try
            {
                var uri = Android.Net.Uri.Parse(url);
                using (var intent = new Intent(Intent.ActionView, uri))
                {                    
                    MainApplication.GetCurrentActivity()?.StartActivity(intent);
                }
            }
            catch(ActivityNotFoundException e)
            {
                // Thrown when no installed app can view the URL; the error is tracked instead of
                // propagating.
                AnalyticsService.TrackError(e);
            }
        }

        /// <inheritdoc />
        public void CancelAllNotifications()
        {
            if (Context.GetSystemService(Context.NotificationService) is NotificationManager notificationManager)
            {
                notificationManager.CancelAll();
            }
        }

        /// <inheritdoc />
        public void OnComplete(Android.Gms.Tasks.Task task)
        {
            // Failed or missing tasks are ignored, which leaves the stored token unchanged.
            if (task == null || !task.IsSuccessful)
            {
                return;
            }
            
            // A null result is what the DeleteToken task yields, so a new token is requested with
            // this object as the listener again.
            if (task.Result == null)
            {
                Log.Debug("NotificationService.OnComplete", $"FCM token was deleted");
                FirebaseMessaging.Instance.AutoInitEnabled = true;
                FirebaseMessaging.Instance.GetToken().AddOnCompleteListener(this);
            }
            else
            {
                // The GetToken result is stored through FCMToken, overwriting any earlier value.
                var tokenValue = task.Result.ToString();
                
                FCMToken = tokenValue;
                Log.Debug("NotificationService.OnComplete", "FCM token was received");
            }
        }

        /// <summary>
        /// Resolves true when notifications may be posted. Below Android 13 (API 33) there is no
        /// runtime permission for this, so it resolves at once.
        /// </summary>
        private static System.Threading.Tasks.Task RequestPushNotificationsPermissionsIfNeeded()
        {
            var resultTcs = new TaskCompletionSource<bool>();

            if (Build.VERSION.SdkInt >= BuildVersionCodes.Tiramisu)
            {
                // Permission checks and requests are started on the main thread.
                Device.BeginInvokeOnMainThread(async () =>
                {
                    var status = await Permissions.CheckStatusAsync<PostNotificationsPermission>()
                        .ConfigureAwait(false);

                    if (status == PermissionStatus.Granted)
                    {
                        resultTcs.SetResult(true);
                    }
                    else if(!Permissions.ShouldShowRationale<PostNotificationsPermission>())
                    {
                        // The request is made only when no rationale should be shown. If the
                        // system wants a rationale, the request is skipped and the result is
                        // false.
                        var result = await Permissions.RequestAsync<PostNotificationsPermission>()
                            .ConfigureAwait(false);

                        resultTcs.SetResult(result == PermissionStatus.Granted);
                    }
                    else
                    {
                        resultTcs.SetResult(false);
                    }
                });
            }
            else
            {
                resultTcs.SetResult(true);
            }

            return resultTcs.Task;
        }
        
        /// <summary>
        /// Xamarin.Essentials permission type that declares POST_NOTIFICATIONS as a runtime
        /// permission, used by the check and request above.
        /// </summary>
        class PostNotificationsPermission : Permissions.BasePlatformPermission
        {
            public override (string androidPermission, bool isRuntime)[] RequiredPermissions => new[]
            {
                (Manifest.Permission.PostNotifications, true)
            };
        }
    }
}
