/*
 * Checks that a navigation URI built from an app type, server address, session, parameters and
 * data can be parsed by a fresh NavigationUriManager back to the same server address, session,
 * parameter count and data.
 */
using System;
using System.Collections.Generic;
using System.Web;
using Common.Api.Models.Login;
using Common.Enums;
using Common.UI.Infrastructure.CrossAppNavigation;
using Xunit;

namespace RealTime.Tests.CommonUI
{
    public class CrossAppNavigationTests
    {
        [Fact]
        public void DeepLink_CarriesServerSessionAndParameters_AndReadsBack()
        {
            // The location name holds an ampersand, a character a URI must escape, and the
            // parameters mix a long and a string.
            var builder = new NavigationUriManager
            {
                ApplicationType = ApplicationType.Reconciler,
                ServerUrl = "http://127.0.0.1:5080",
                UserSession = new LoginResultApiModel { Success = true, SessionState = new ApiSessionState { LocationId = 1002, LocationName = "Airport & Co" } },
                NavigationParams = new List<object> { 7L, "Create" },
                NavigationData = "{\"VendorId\":7}"
            };

            var uri = builder.Build();

            // The Reconciler app type gives scheme ctreconciler and host reconciler.
            Assert.Equal("ctreconciler", uri.Scheme);
            Assert.Equal("reconciler", uri.Host);

            var parser = new NavigationUriManager();
            parser.SetUri(uri);
            Assert.Equal("http://127.0.0.1:5080", parser.ServerUrl);
            Assert.Equal(1002, parser.UserSession.SessionState.LocationId);
            Assert.Equal("Airport & Co", parser.UserSession.SessionState.LocationName);
            // Only the number of parameters is checked here, not their values or their types after
            // the round trip.
            Assert.Equal(2, parser.NavigationParams.Count);
            Assert.Equal("{\"VendorId\":7}", parser.NavigationData);
        }
    }
}
