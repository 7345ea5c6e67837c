/*
 * Uses a server process for the class and the app built inside the test process, with the test
 * class itself subscribed to feature changes. After signing in and selecting location 1002, it
 * sets the last feature update two days back and the navigation flag to false, then sends a resume
 * on the main thread. The resume must read features from the server once and notify the subscriber
 * once. A second refresh on the same day must add neither a request nor a notification.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Common.Api.Abstract;
using Common.Enums;
using Common.Helpers;
using Common.Infrastructure.DataServices.Interfaces;
using Common.Managers.Interfaces;
using Common.UI.Interfaces.Managers;
using Xunit;

namespace RealTime.Tests.Server
{
    /// <summary>The features' refresh, in the app as MainActivity starts it.</summary>
    [Collection("in-process app")]
    public class FeaturesTests : IClassFixture<ServerProcess>, IFeaturesConfigurationSubscriber
    {
        private readonly ServerProcess _server;
        private readonly List<FeatureConfiguration> _updated = new();

        public FeaturesTests(ServerProcess server)
        {
            _server = server;
            // Resolving any service first forces the in-process app to be built; only after that
            // is the API server URL set.
            InProcessApp.Resolve<ILoginService>();
            ApiService.ServerUrl = server.Url;
        }

        /// <summary>
        /// Collects every feature reported as changed; the test expects exactly one.
        /// </summary>
        public void FeatureConfigurationWasUpdated(FeatureConfiguration featureConfiguration) => _updated.Add(featureConfiguration);

        [Fact]
        public async Task Features_AreReadOnResume_AtMostOnceADay_AndAChangeReachesTheSubscribers()
        {
            Assert.True(await InProcessApp.Resolve<ILoginService>().LoginAsync("clerk", "clerk1"));
            Assert.True(await InProcessApp.Resolve<ILocationManager>().SelectLocation(1002, false));
            var features = InProcessApp.Resolve<IFeaturesConfigurationManager>();
            features.SubscribeOn(FeatureConfiguration.NavigationInCreateVendorOrder, this);
            ImpactPreferencesHelper.IsNavigationInCreateVOAvailable = false;
            // Two days back makes the once-a-day refresh due on the next resume.
            ImpactPreferencesHelper.LastFeatureConfigurationUpdateDate = DateTime.Now.AddDays(-2);
            var before = FeatureReads();

            InProcessApp.OnMain(() => Xamarin.Forms.Application.Current.SendResume());
            InProcessApp.WaitFor(() => FeatureReads() == before + 1 && _updated.Count == 1);
            // what a resume runs, once more on the same day
            await features.UpdateFeaturesIfNeededAsync();

            Assert.Equal(before + 1, FeatureReads());
            Assert.Equal(FeatureConfiguration.NavigationInCreateVendorOrder, Assert.Single(_updated));
            Assert.True(ImpactPreferencesHelper.IsNavigationInCreateVOAvailable);
            features.UnsubscribeFrom(FeatureConfiguration.NavigationInCreateVendorOrder, this);
        }

        /// <summary>
        /// Counts feature reads in the server's request log by exact line match.
        /// </summary>
        private int FeatureReads() => _server.Requests.Count(request => request == "GET v2/login/available/features");
    }
}
