/*
 * Sends analytics to App Center and Firebase behind one facade that mixes static and instance
 * members. A platform subclass, obtained through DependencyService, supplies App Center startup
 * and the Firebase calls through the abstract members. Initialize must run first, because it sets
 * the shared static IsInitialized flag that gates TrackEvent and TrackScreen; before that, those
 * calls do nothing. Crash reports, performance events and the App Center user ID skip that flag
 * and go straight to the App Center SDK. User data is read from the login service in the app's
 * Autofac container.
 */
using System.Collections.Generic;

using Autofac;

using Microsoft.AppCenter;
using Microsoft.AppCenter.Analytics;
using Microsoft.AppCenter.Crashes;

using Xamarin.Forms;
using Common.Analytics;
using Common.Infrastructure;
using Common.Api.Abstract;
using Common.Infrastructure.AppState;
using Common.Infrastructure.DataServices.Interfaces;

namespace Common.Services
{
    public abstract class AnalyticsService
    {
        /// <summary>
        /// Not cached: each read asks DependencyService for the registered platform subclass.
        /// </summary>
        public static AnalyticsService Instance => DependencyService.Get<AnalyticsService>();
        /// <summary>
        /// Static, shared by all instances, and true by default; when cleared, TrackEvent sends to
        /// App Center only.
        /// </summary>
        public static bool IsFirebaseAnalyticsUsed { get; set; } = true;
        public static bool IsInitialized { get; protected set; }


        protected AnalyticsService()
        {
        }

        public static void TrackError(
            System.Exception exception,
            IDictionary<string, string> properties = null,
            params ErrorAttachmentLog[] attachments)
        {
            Crashes.TrackError(exception, properties, attachments);
        }

        public static void TrackPerformanceEvent(PerformanceEvent performanceEvent)
        {
            // For a reference type default is null, so this is a plain null check.
            if (performanceEvent == default)
            {
                throw new System.ArgumentNullException(nameof(performanceEvent));
            }

            Microsoft.AppCenter.Analytics.Analytics.TrackEvent(
                performanceEvent.Name,
                performanceEvent.Properties);
        }

        public static void SetUser()
        {
            var userId = ((BaseApp)Application.Current)
                .Container
                .Resolve<ILoginService>()
                .CurrentUser
                ?.UserId;
            AppCenter.SetUserId(userId.ToString());
        }

        /// <summary>
        /// IsInitialized is set only after both SDKs have been started, so events tracked during
        /// startup are dropped; on iOS the user properties are pushed straight away.
        /// </summary>
        public void Initialize(string appCenterId)
        {
            InitializeAppCenterAnalytics(appCenterId);
            InitializeFirebaseAnalytics();
            IsInitialized = true;
            if (Device.RuntimePlatform == "iOS")
            {
                UpdateUserProperties();
            }
        }

        public void TrackEvent(AnalyticsEvent analyticsEvent)
        {
            if (analyticsEvent == default)
            {
                throw new System.ArgumentNullException(nameof(analyticsEvent));
            }

            // Events tracked before Initialize are discarded, not queued; when both targets are
            // used, Firebase gets its copy before App Center.
            if (IsInitialized)
            {
                if (IsFirebaseAnalyticsUsed)
                {
                    SendFirebaseAnalyticsEvent(analyticsEvent);
                }

                Microsoft.AppCenter.Analytics.Analytics.TrackEvent(
                    analyticsEvent.Name,
                    analyticsEvent.GetProperties());
            }
        }

        public void TrackScreen(string screenName)
        {
            if (IsInitialized)
            {
                // Screen names get the app name as a prefix: an app named A and screen B is logged
                // as "A. B". Only Firebase receives screens.
                TrackScreenFirebaseAnalytics(BaseAppSettings.ApplicationName+ ". " + screenName);
            }
        }

        /// <summary>
        /// Pushes location, user ID and server URL through the platform SetUserProperty; with no
        /// current user the interpolation yields an empty UserID string.
        /// </summary>
        public void UpdateUserProperties()
        {
            SetUserProperty(
                "LocationName",
                BaseAppSettings.Instance.CurrentLocation.Value);
            SetUserProperty(
                "UserID",
                $"{((BaseApp)Application.Current).Container.Resolve<ILoginService>().CurrentUser?.UserId}");
            SetUserProperty(
                "ServerUrl",
                ApiService.ServerUrl);
        }

        public abstract void SetUserProperty(string name, string value);

        protected abstract void InitializeAppCenterAnalytics(string analyticsAppId);
        protected abstract void InitializeFirebaseAnalytics();
        protected abstract void SendFirebaseAnalyticsEvent(AnalyticsEvent analyticsEvent);
        protected abstract void TrackScreenFirebaseAnalytics(string screenName);
    }
}
