/*
 * Supplies the Android side of the shared analytics service. It starts App Center analytics and
 * crash reporting, initializes Firebase against the current activity, and turns events, screen
 * views and user properties into Firebase Analytics calls. Each call looks up the current activity
 * again through MainActivity, so Firebase needs an activity to be present at that moment.
 */
using System;

using Android.App;
using Android.OS;

using Firebase;
using Firebase.Analytics;

using Common.Analytics;

using Microsoft.AppCenter;
using Microsoft.AppCenter.Analytics;
using Microsoft.AppCenter.Crashes;

using Plugin.CurrentActivity;

[assembly: Xamarin.Forms.Dependency(typeof(Common.Droid.DependencyService.AnalyticsService))]

namespace Common.Droid.DependencyService
{
    /// <summary>
    /// Allows to send analytics events
    /// </summary>
    public class AnalyticsService : Common.Services.AnalyticsService
    {
        /// <summary>
        /// Gets current activity
        /// </summary>
        private static Activity MainActivity
        {
            get
            {
                return CrossCurrentActivity.Current.Activity;
            }
        }

        public override void SetUserProperty(string name, string value)
        {
            FirebaseAnalytics.GetInstance(MainActivity)
                .SetUserProperty(name, value);
        }

        protected override void InitializeAppCenterAnalytics(string analyticsAppId)
        {
            // Starts App Center with both the Analytics and Crashes modules under the given app
            // id.
            AppCenter.Start(analyticsAppId, typeof(Microsoft.AppCenter.Analytics.Analytics), typeof(Crashes));
        }

        protected override void InitializeFirebaseAnalytics()
        {
            FirebaseApp.InitializeApp(MainActivity);
        }

        protected override void SendFirebaseAnalyticsEvent(AnalyticsEvent analyticsEvent)
        {
            if (analyticsEvent == null)
            {
                throw new ArgumentNullException(nameof(analyticsEvent));
            }

            // Label and Value are put first, so an event property using either key overwrites them
            // in the bundle.
            var analyticsEventData = analyticsEvent.GetProperties();
            // The bundle is needed only for the LogEvent call and is disposed when that call
            // returns.
            using (var eventBundle = new Bundle())
            {
                eventBundle.PutString("Label", analyticsEvent.GetLabelText());
                eventBundle.PutLong("Value", analyticsEvent.GetValue());
                foreach (var key in analyticsEventData.Keys)
                {
                    eventBundle.PutString(key, analyticsEventData[key]);
                }

                FirebaseAnalytics.GetInstance(MainActivity).LogEvent(analyticsEvent.Name, eventBundle);                
            }
        }

        protected override void TrackScreenFirebaseAnalytics(string screenName)
        {
            using (var eventBundle = new Bundle())
            {
                // Uses Firebase's predefined screen view event and screen name parameter instead
                // of a custom event name.
                eventBundle.PutString(FirebaseAnalytics.Param.ScreenName, screenName);
                FirebaseAnalytics.GetInstance(MainActivity).LogEvent(FirebaseAnalytics.Event.ScreenView, eventBundle);
            }
        }
    }
}
