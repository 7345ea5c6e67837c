/*
 * Builds and parses the deep-link URIs used between the apps. As a builder, its properties are set
 * and Build derives the scheme and host from ApplicationType and the query from the other four. As
 * a parser, SetUri fills the same four properties from a URI's query. The session and params
 * travel as URL-encoded JSON, and the server URL and data as plain strings. One instance serves
 * both roles, so values set by either remain for the other.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using Common.Api.Models.Login;
using Common.Enums;
using Common.UI.Infrastructure.CrossAppNavigation.Interfaces;
using Newtonsoft.Json;

namespace Common.UI.Infrastructure.CrossAppNavigation
{
    internal class NavigationUriManager : INavigationUriBuilder, INavigationUriParser
    {
        private const string ServerUrlKey = "serverUrl";
        private const string UserSessionKey = "userSession";
        private const string NavigationParamsKey = "navigationParams";
        private const string NavigationDataKey = "navigationData";

        /// <summary>
        /// The getter is private, so the app type can be read only through GetScheme and GetHost.
        /// SetUri never changes it.
        /// </summary>
        public ApplicationType ApplicationType { private get; set; }
        public string ServerUrl { get; set; }
        public LoginResultApiModel UserSession { get; set; }
        public IList<object> NavigationParams { get; set; }
        public string NavigationData { get; set; }

        public void SetUri(Uri uri)
        {
            if (uri == null)
            {
                throw new ArgumentNullException(nameof(uri));
            }

            // Decoded values come from the query. An absent key gives null, so every one of the
            // four properties is overwritten on each call, possibly with null.
            var queryString = HttpUtility.ParseQueryString(uri.Query);
            ServerUrl = queryString[ServerUrlKey];
            UserSession = queryString[UserSessionKey] != null
                ? JsonConvert.DeserializeObject<LoginResultApiModel>(queryString[UserSessionKey])
                : null;
            // Json.NET fills IList<object> with primitives and JSON tokens such as JObject, not
            // the objects' original types.
            NavigationParams = queryString[NavigationParamsKey] != null
                ? JsonConvert.DeserializeObject<IList<object>>(queryString[NavigationParamsKey])
                : null;
            NavigationData = queryString[NavigationDataKey];
        }

        public Uri Build()
        {
            var uriBuilder = new UriBuilder(GetScheme(), GetHost())
            {
                Query = BuildQuery()
            };
            return uriBuilder.Uri;
        }

        public override string ToString() => Build().ToString();

        private string GetScheme()
        {
            switch (ApplicationType)
            {
                case ApplicationType.Counter:
                    return "ctcounter";
                case ApplicationType.Impact:
                    return "ctimpact";
                case ApplicationType.Reconciler:
                    return "ctreconciler";
                case ApplicationType.Reconciler311:
                    return "ctreconciler-3.1.1";
                case ApplicationType.CreateVO:
                    return "ctreconciler-createvo";
                case ApplicationType.CreateVORedesign:
                    return "ctreconciler-createvo-redesign";
                default:
                    return null;
            }
        }
        /// <summary>
        /// The four reconciler variants share the host "reconciler" and differ only by scheme.
        /// </summary>
        private string GetHost()
        {
            switch (ApplicationType)
            {
                case ApplicationType.Counter:
                    return "counter";
                case ApplicationType.Impact:
                    return "impact";
                case ApplicationType.Reconciler:
                case ApplicationType.Reconciler311:
                case ApplicationType.CreateVO:
                case ApplicationType.CreateVORedesign:
                    return "reconciler";
                default:
                    return null;
            }
        }

        private string BuildQuery()
        {
            var properties = new Dictionary<string, string> {};
            // A blank or whitespace ServerUrl is omitted. NavigationData is included whenever it
            // is not null, even if it is empty.
            if (!string.IsNullOrWhiteSpace(ServerUrl))
            {
                properties[ServerUrlKey] = ServerUrl;
            }

            if (UserSession != null)
            {
                properties[UserSessionKey] = JsonConvert.SerializeObject(UserSession);
            }
            if (NavigationParams != null)
            {
                properties[NavigationParamsKey] = JsonConvert.SerializeObject(NavigationParams);
            }
            if (NavigationData != null)
            {
                properties[NavigationDataKey] = NavigationData;
            }

            // With no properties the query is null, which leaves the built URI without a query
            // string.
            return properties.Count > 0
                ? string.Join("&", properties.Select(p => $"{p.Key}={HttpUtility.UrlEncode(p.Value)}"))
                : null;
        }
    }
}
