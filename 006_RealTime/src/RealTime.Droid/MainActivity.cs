using Android.App;
using Android.Content;
using Android.OS;
using Common;
using Common.Droid.ActivityLifecycle.Interfaces;
using Plugin.CurrentActivity;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

namespace RealTime.Droid
{
    /// <summary>
    /// The app's activity: it starts Xamarin.Forms, analytics, the watch link and the app, and hands each intent it
    /// gets (a deep link, a tapped push notification) to the intent handler.
    /// </summary>
    public class MainActivity : FormsAppCompatActivity
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            BaseApp.LocalDirectory = FilesDir.AbsolutePath;
            CrossCurrentActivity.Current.Init(this, savedInstanceState);
            Forms.Init(this, savedInstanceState);
            Common.Services.AnalyticsService.Instance.Initialize(Resources.GetString(Resource.String.app_center_secret));
            DependencyService.Get<RealTime.Wearable.IWearableCommunicationService>();
            LoadApplication(new App());

            HandleIntent(Intent);
        }

        protected override void OnNewIntent(Intent intent)
        {
            base.OnNewIntent(intent);

            HandleIntent(intent);
        }

        private static void HandleIntent(Intent intent)
        {
            ((App)Xamarin.Forms.Application.Current).Container.Resolve<IIntentHandler>().Handle(intent);
        }
    }
}
