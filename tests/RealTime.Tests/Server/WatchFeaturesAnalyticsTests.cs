using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;
using Android.Gms.Wearable;
using Common.Analytics;
using Common.Api.Abstract;
using Common.Enums;
using Common.Helpers;
using Common.Infrastructure.DataServices.Interfaces;
using Common.Managers.Interfaces;
using Common.UI.Interfaces.Managers;
using Xunit;

namespace RealTime.Tests.Server
{
    /// <summary>What a paired watch asks, the features' refresh and the analytics, in the app as MainActivity starts it.</summary>
    [Collection("in-process app")]
    public class WatchFeaturesAnalyticsTests : IClassFixture<ServerProcess>, IFeaturesConfigurationSubscriber
    {
        private readonly ServerProcess _server;
        private readonly List<FeatureConfiguration> _updated = new();

        public WatchFeaturesAnalyticsTests(ServerProcess server)
        {
            _server = server;
            InProcessApp.Resolve<ILoginService>();
            ApiService.ServerUrl = server.Url;
        }

        public void FeatureConfigurationWasUpdated(FeatureConfiguration featureConfiguration) => _updated.Add(featureConfiguration);

        private static async Task LogInAtAirport()
        {
            Assert.True(await InProcessApp.Resolve<ILoginService>().LoginAsync("clerk", "clerk1"));
            Assert.True(await InProcessApp.Resolve<ILocationManager>().SelectLocation(1002, false));
        }

        [Fact]
        public async Task Watch_GetsAnAnswerToEachRequest_FromTheAppsData()
        {
            await LogInAtAirport();

            var location = Ask("ChangeLocation", "1002");
            var state = Ask("UserState");
            var locations = Ask("Locations");
            var tasks = Ask("Tasks");
            var metrics = Ask("Metrics");
            var refreshed = Ask("RefreshData");

            Assert.True(location.GetProperty("Data").GetBoolean());
            Assert.Equal(1, state.GetProperty("ApplicationStateModel").GetProperty("ApplicationState").GetInt32());
            Assert.Equal("Airport", state.GetProperty("ApplicationStateModel").GetProperty("LocationName").GetString());
            Assert.Equal("Airport", locations.GetProperty("Data").EnumerateArray().Single().GetProperty("Name").GetString());
            Assert.Equal(new[] { "Mop the floors", "Produce delivery", "Dairy order" }, tasks.GetProperty("Data").EnumerateArray().Select(task => task.GetProperty("Description").GetString().Split('\n')[0]));
            Assert.Contains(metrics.GetProperty("Data").EnumerateArray(), metric => metric.GetProperty("Name").GetString() == "Sales");
            // the statistics are read again; the tasks were synced by ChangeLocation a moment ago, and a sync is due only every ten minutes
            Assert.Contains(_server.Requests, request => request == "GET labor/todays/operation/metrics/location/1002/period/60");
            Assert.False(refreshed.GetProperty("Data").GetBoolean());
        }

        [Fact]
        public async Task Features_AreReadOnResume_AtMostOnceADay_AndAChangeReachesTheSubscribers()
        {
            await LogInAtAirport();
            var features = InProcessApp.Resolve<IFeaturesConfigurationManager>();
            features.SubscribeOn(FeatureConfiguration.NavigationInCreateVendorOrder, this);
            ImpactPreferencesHelper.IsNavigationInCreateVOAvailable = false;
            ImpactPreferencesHelper.LastFeatureConfigurationUpdateDate = DateTime.Now.AddDays(-2);
            var before = FeatureReads();

            InProcessApp.OnMain(() => Xamarin.Forms.Application.Current.SendResume());
            InProcessApp.WaitFor(() => FeatureReads() == before + 1 && _updated.Count == 1);
            InProcessApp.OnMain(() => Xamarin.Forms.Application.Current.SendResume());
            Thread.Sleep(500);

            Assert.Equal(before + 1, FeatureReads());
            Assert.Equal(FeatureConfiguration.NavigationInCreateVendorOrder, Assert.Single(_updated));
            Assert.True(ImpactPreferencesHelper.IsNavigationInCreateVOAvailable);
            features.UnsubscribeFrom(FeatureConfiguration.NavigationInCreateVendorOrder, this);
        }

        [Fact]
        public async Task Analytics_RecordTheLogIn_AndTheScreensVisited()
        {
            await LogInAtAirport();
            await InProcessApp.Resolve<global::Common.Infrastructure.Interfaces.INavigationService>().PushByAttributeAsync<global::Common.Attributes.HomeAttribute>();

            Assert.Contains(Microsoft.AppCenter.Analytics.Analytics.TrackedEvents, tracked => tracked.Name == "LogIn" && tracked.Properties["LocationName"] == "Airport");
            var screens = Firebase.Analytics.FirebaseAnalytics.GetInstance(null).LoggedEvents.Where(logged => logged.Name == "screen_view").Select(logged => logged.Parameters.GetString("screen_name"));
            Assert.Contains(screens, screen => screen.EndsWith(". Home", StringComparison.Ordinal));
        }

        private int FeatureReads() => _server.Requests.Count(request => request == "GET v2/login/available/features");

        /// <summary>Sends a request as the watch does and returns the phone's answer to it.</summary>
        private static JsonElement Ask(string request, string argument = null)
        {
            var answered = StandInWatch.Received.Count;
            StandInWatch.Send(request, argument);
            InProcessApp.WaitFor(() => StandInWatch.Received.Skip(answered).Any(message => message.Path == request));
            return JsonDocument.Parse(StandInWatch.Received.Skip(answered).First(message => message.Path == request).Data).RootElement;
        }
    }
}
