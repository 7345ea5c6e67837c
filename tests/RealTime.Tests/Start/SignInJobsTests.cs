/*
 * Runs the sign-in flows in the text host against a shared ServerProcess fixture, or against a
 * server of the test's own where the server must go away. Tests that pass a temporary folder to
 * AppProcess.Run let a later run start from the settings and SQLite database the earlier run left
 * there. Setting reads the stored session id from that database. CallWith then asks the server
 * directly whether that session is still open, so a logout can be checked on both sides.
 */
using System;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;
using System.Web;
using Common.Enums;
using RealTime.Tests.Server;
using Xunit;

namespace RealTime.Tests.Start
{
    /// <summary>The sign-in jobs as a user runs them in the text host, against the server stand-in.</summary>
    public class SignInJobsTests : IClassFixture<ServerProcess>
    {
        private readonly ServerProcess _server;

        public SignInJobsTests(ServerProcess server)
        {
            _server = server;
        }

        /// <summary>
        /// Falls back to the shared fixture when no server address is given.
        /// </summary>
        private string SignIn(string user, string password, string address = null) => AppProcess.SignIn(address ?? _server.Url, user, password);

        private static string Last(string screen, string page) => AppProcess.Last(screen, page);

        [Fact]
        public void ServerAddress_IsValidated_AndSingleSignOnNeedsACompanyThatHasIt()
        {
            // The script types an invalid address, then the fixture's address, and tries single
            // sign-on, which the fixture's plain company lacks.
            var screen = AppProcess.Run($"tap 1\ntap 6\nlong 1\ntype 2 not a url\ntap 4\ntype 2 {_server.Url}\ntap 3\ntap 4\nanswer ok\ntap 3\ntap 4");

            Assert.Contains("The server address is not valid.", screen);
            Assert.Contains("+-- alert: Information\n| Sorry, single sign-on is not available", screen);
            // After the alert is dismissed, the login form is still empty.
            Assert.Contains("[1] Username: \"\"", Last(screen, "LoginPage"));
        }

        [Fact]
        public void LogIn_ShowsTheFieldErrorsAndTheServersRefusal_ThenSelectLocationSearchesAndOpensHome()
        {
            // The wrong password draws the server's refusal. An emptied password field shows the
            // required-field error. The correct password leads to the location search, which is
            // then tried with "air", "zzz" and empty text before a location is tapped.
            var screen = AppProcess.Run(SignIn("manager", "wrong") + "\nanswer ok\ntype 2 \ntype 2 secret\ntype 1 air\ntype 1 zzz\ntype 1 \ntap 3");

            Assert.Contains("+-- alert: Error\n| Incorrect username or password", screen);
            Assert.Contains("This field is required.", screen);
            var search = screen.Substring(screen.IndexOf("== SelectLocationPage", StringComparison.Ordinal));
            // Airport as the last line before the next render means the "air" search listed it at
            // the bottom of its results.
            Assert.Contains("- Airport\n== SelectLocationPage", search);
            Assert.Contains("No results found", search);
            Assert.Contains("Airport\n[2] date: ", Last(screen, "HomePage"));
        }

        [Fact]
        public void LogIn_WithOneLocation_OpensHome_AndAUserWithoutThePermissionIsToldSo()
        {
            // The clerk has a single location, so Home opens with no location picker.
            Assert.Contains("Airport\n[2] date: ", Last(AppProcess.Run(SignIn("clerk", "clerk1")), "HomePage"));
            Assert.Contains("+-- alert: Permissions\n| You have no permission", AppProcess.Run(SignIn("guest", "guest1")));
        }

        [Fact]
        public void SingleSignOn_ThroughTheCompanysSignInPage_LogsIn()
        {
            // The "/acme" path selects a company that offers single sign-on; tap 1 completes its
            // sign-in page.
            var screen = AppProcess.Run($"tap 1\ntap 6\nlong 1\ntype 2 {_server.Url}/acme\ntap 3\ntap 4\ntap 1");

            Assert.Contains("[3] - Airport\n[4] - Downtown", Last(screen, "SelectLocationPage"));
        }

        [Fact]
        public void StateAndAnswers_AreKeptForTheNextStart_AndTheLocationsTabChangesTheLocation()
        {
            // Both runs use the same folder, so the second run starts from what the first one
            // stored.
            var folder = Directory.CreateTempSubdirectory().FullName;
            AppProcess.Run(SignIn("manager", "secret") + "\ntap 4", folder);

            Assert.Contains("FirebaseTokenKey\":\"fcm-", File.ReadAllText(Path.Combine(folder, "shared_prefs", "MobileSyrofen.json")));
            // Home comes up without signing in; tap 16 opens the Locations tab and tap 3 picks
            // Airport.
            var screen = AppProcess.Run("show\ntap 16\ntap 3", folder);
            Assert.StartsWith("== HomePage 1/1 ==\n[1] (<master_icon>)\nDowntown", AppProcess.FromFirstScreen(screen));
            Assert.Contains("[3] - Airport\n[4] * Downtown\n[5] - Harbor", AppProcess.Last(screen, "LocationsPage"));
            Assert.Contains("Airport\n[2] date: ", Last(screen, "HomePage"));
        }

        [Fact]
        public async Task LogOut_ReturnsToLogin_AndClosesTheServersSession()
        {
            var folder = Directory.CreateTempSubdirectory().FullName;
            AppProcess.Run(SignIn("clerk", "clerk1"), folder);
            // The session id the app stored in its own database.
            var session = Setting(folder, SettingType.SessionId);
            // The stored session works before logging out, so the 401 below comes from the logout.
            Assert.True((await CallWith(session)).IsSuccessStatusCode);

            var screen = AppProcess.Run("menu\ntap 12", folder);

            Assert.Contains("[1] Username: \"\"", Last(screen, "LoginPage"));
            Assert.Equal(401, (int)(await CallWith(session)).StatusCode);
        }

        [Fact]
        public async Task DeepLink_WithAnotherAppsSession_OpensHomeForIt()
        {
            using var client = new HttpClient();
            // The session comes from a login made outside the app, and the whole reply body is
            // passed as userSession.
            var login = await (await client.PostAsync(_server.Url + "/webservices/rest/mobile/login/login1?apiversion=2",
                new StringContent("{\"username\":\"clerk\",\"password\":\"clerk1\"}"))).Content.ReadAsStringAsync();
            var url = $"ctimpact://impact?serverUrl={HttpUtility.UrlEncode(_server.Url)}&userSession={HttpUtility.UrlEncode(login)}";

            var screen = AppProcess.Run("show", arguments: new[] { "--url", url });

            Assert.Contains("Airport\n[2] date: ", Last(screen, "HomePage"));
        }

        [Fact]
        public async Task Errors_AServerThatIsGoneShowsTheConnectionAlert_AndAClosedSessionLogsOut()
        {
            var folder = Directory.CreateTempSubdirectory().FullName;
            // Leaving this block disposes the server, so the final run finds no server at that
            // address.
            using (var server = new ServerProcess())
            {
                AppProcess.Run(SignIn("clerk", "clerk1", server.Url), folder);
                using var client = new HttpClient();
                client.DefaultRequestHeaders.Add("Cookie", "JSESSIONID=" + Setting(folder, SettingType.SessionId));
                // Logging out with the app's cookie closes its session on the server, so the next
                // start meets an expired session.
                await client.PostAsync(server.Url + "/webservices/rest/mobile/v2/login/logout?apiversion=2", new StringContent(string.Empty));
                var expired = AppProcess.Run("show\nanswer ok", folder);
                Assert.Contains("+-- alert: Session expired", expired);
                Assert.Contains("[1] Username: \"\"", Last(expired, "LoginPage"));
                // Signs in again, so the folder holds a signed-in Home for the run after the
                // server is gone.
                AppProcess.Run("type 1 clerk\ntype 2 clerk1", folder);
            }

            var offline = AppProcess.Run("show", folder);
            Assert.Contains("+-- alert: No connection", offline);
            // Sales still show, read from what the app kept from its last connection.
            Assert.Contains("(Sales: C$", offline);
        }

        private static string Setting(string folder, SettingType key)
        {
            using var database = new SQLite.SQLiteConnection(Path.Combine(folder, "realtime.sqlite"));
            // The key column holds the enum's integer value.
            return database.ExecuteScalar<string>("select Value from ApplicationSetting where Key = ?", (int)key);
        }

        private async Task<HttpResponseMessage> CallWith(string session)
        {
            using var client = new HttpClient();
            client.DefaultRequestHeaders.Add("Cookie", "JSESSIONID=" + session);
            // Any call that needs a session will do; the status tells whether the session is still
            // open.
            return await client.GetAsync(_server.Url + "/webservices/rest/mobile/login/locations?apiversion=2");
        }
    }
}
