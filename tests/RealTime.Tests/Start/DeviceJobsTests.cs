/*
 * Runs the app as a separate process against a fresh server per test, drives it with text commands
 * and checks both what it printed and the server's request log. Tests that run the app more than
 * once pass the same data folder, so later runs start from the state the first run left.
 * Environment settings such as STANDIN_APP_VERSION, STANDIN_SDK_INT and STANDIN_INSTALLED_APPS
 * change what the device reports to the app. Push messages arrive as --extra arguments, each with
 * a message id and a TYPE.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;
using RealTime.Tests.Server;
using Xunit;

namespace RealTime.Tests.Start
{
    /// <summary>Notification settings, the app switcher, push, the config refresh after an update, the watch, analytics and the OS reminder, from the start.</summary>
    public class DeviceJobsTests
    {
        /// <summary>The server's requests from the given one on.</summary>
        private static List<string> RequestsSince(ServerProcess server, int first) => server.Requests.Skip(first).ToList();

        /// <summary>
        /// A single run signs in, visits notification settings, changes one entry, saves, then
        /// visits the page again.
        /// </summary>
        [Fact]
        public void NotificationSettings_DoneStoresOnlyTheChange_AndTheNextVisitShowsIt()
        {
            using var server = new ServerProcess();

            var screen = AppProcess.Run(AppProcess.SignIn(server.Url, "manager", "secret") + "\ntap 4\nmenu\ntap 9\ntap 5\ntap 9\ntap 14\nmenu\ntap 9\ntap 5");

            // On the first visit the entry under Sales below forecast is checked.
            Assert.Contains("[8] - Sales below forecast\n  [9] <checked>\n[10] - Tasks", screen);
            // The save sends only the changed entry, EventId 21 with Checked false.
            Assert.Contains("POST todaytasks/events [{\"EventType\":\"METRICS\",\"EventId\":21,\"Checked\":false}]", server.Requests);
            // Last picks the final NotificationSettingsPage screen, which is the second visit.
            Assert.Contains("[8] - Sales below forecast\n  [9] <unchecked>\n[10] - Tasks", AppProcess.Last(screen, "NotificationSettingsPage"));
        }

        [Fact]
        public void AppSwitcher_ListsTheUsersApps_AndOpensOneWithASessionOfItsOwn_OrItsStorePage()
        {
            using var server = new ServerProcess();
            // The second run reuses this folder so it starts signed in; only the first run lists
            // ctcounter as installed.
            var folder = Directory.CreateTempSubdirectory().FullName;
            var installed = new Dictionary<string, string> { ["STANDIN_INSTALLED_APPS"] = "ctcounter" };

            var screen = AppProcess.Run(AppProcess.SignIn(server.Url, "manager", "secret") + "\ntap 4\nmenu\nswipe right\ntap 1", folder, installed);
            var store = AppProcess.Run("menu\nswipe right\ntap 2\nanswer install", folder);

            Assert.Contains("== CarouselMasterPage ==\nAPPS\n[1] <app_counter> | Quavito Counter\n[2] <app_reconciler> | Quavito Reconciler", screen);
            Assert.Contains(server.Requests, request => request.StartsWith("POST v2/login/navigate", System.StringComparison.Ordinal));
            // The installed app opens by its own scheme with the server URL in the query, after a
            // navigate request reaches the server; the app not installed opens its store page
            // instead.
            Assert.Contains("» open ctcounter://counter/?serverUrl=", screen);
            Assert.Contains("» open market://details?id=com.quavito.reconciler", store);
        }

        [Fact]
        public void Push_TokenGoesWithTheDeviceAndTheLogout_AndATappedPushOpensItsScreen()
        {
            using var server = new ServerProcess();
            var folder = Directory.CreateTempSubdirectory().FullName;
            // The first run signs in and registers the device with a push token; the later runs
            // share the folder and start signed in.
            AppProcess.Run(AppProcess.SignIn(server.Url, "manager", "secret") + "\ntap 4", folder);
            Assert.Contains(server.Requests, request => request.StartsWith("POST v2/login/register/device", System.StringComparison.Ordinal) && request.Contains("\"FirebaseCloudMessagingToken\":\"fcm-"));

            // OVERDUE_TASK with a location id opens that location's tasks, METRICS opens metric
            // editing, and SALES_DROP lands on Home.
            var overdue = AppProcess.Run("show", folder, null, "--extra", "google.message_id=1", "--extra", "TYPE=OVERDUE_TASK", "--extra", "LOCATION_ID=1002");
            var metrics = AppProcess.Run("show", folder, null, "--extra", "google.message_id=2", "--extra", "TYPE=METRICS");
            var other = AppProcess.Run("show\nmenu\ntap 12", folder, null, "--extra", "google.message_id=3", "--extra", "TYPE=SALES_DROP");

            Assert.StartsWith("== TaskLocationPage ==", AppProcess.FromFirstScreen(overdue));
            Assert.Contains("Airport\n[3] (pull to refresh)\n# Overdue | 1\n  [4] Overdue\n  [5] <list_group_collapse>\n[6] - Cleaning | Mop the floors", overdue);
            Assert.StartsWith("== EditMetricsPage ==", AppProcess.FromFirstScreen(metrics));
            Assert.StartsWith("== HomePage", AppProcess.FromFirstScreen(other));
            // The logout request carries the push token right after its path.
            Assert.Contains(server.Requests, request => request.StartsWith("POST v2/login/logout fcm-", System.StringComparison.Ordinal));
        }

        [Fact]
        public void AfterAnUpdate_OpeningALocationsTasks_ReadsTheSessionSettingsFirst()
        {
            using var server = new ServerProcess();
            var folder = Directory.CreateTempSubdirectory().FullName;
            AppProcess.Run(AppProcess.SignIn(server.Url, "manager", "secret") + "\ntap 4", folder);
            var first = server.Requests.Count;

            // The second run reports a newer app version; only the requests from the first run's
            // end on are examined.
            AppProcess.Run("tap 17\ntap 6", folder, new Dictionary<string, string> { ["STANDIN_APP_VERSION"] = "8.1.0 (810)" });

            // Each request line is cut to method and path, so a request body cannot affect
            // IndexOf.
            var requests = RequestsSince(server, first).Select(request => request.Split(' ')[0] + " " + request.Split(' ')[1]).ToList();
            var tasks = requests.IndexOf("POST todaytasks/locations/1001");
            // Sign-in, device registration and the feature read must each come before the
            // location's tasks are fetched; a missing request gives -1 from IndexOf and fails its
            // check.
            Assert.True(requests.IndexOf("POST login/login2") is int location && location >= 0 && location < tasks);
            Assert.InRange(requests.IndexOf("POST v2/login/register/device"), 0, tasks);
            Assert.InRange(requests.IndexOf("GET v2/login/available/features"), 0, tasks);
            // the update renewed the device's push token
            var tokens = server.Requests.Select(request => Regex.Match(request, "\"FirebaseCloudMessagingToken\":\"([^\"]+)\"").Groups[1].Value).Where(token => token.Length > 0).Distinct();
            // Distinct tokens over the whole log must be exactly two: the one from the first run
            // and the one after the update.
            Assert.Equal(2, tokens.Count());
        }

        [Fact]
        public void Watch_GetsAnAnswerToEachRequest_FromTheAppsData()
        {
            using var server = new ServerProcess();

            // Signs in as clerk, then sends the watch each request in turn, starting with a change
            // to location 1002.
            var screen = AppProcess.Run(AppProcess.SignIn(server.Url, "clerk", "clerk1") + "\nwatch ChangeLocation 1002\nwatch UserState\nwatch Locations\nwatch Tasks\nwatch Metrics\nwatch RefreshData");

            // Finds the single printed answer line for a request and parses the JSON after its
            // first colon and space.
            JsonElement Answer(string request) => JsonDocument.Parse(screen.Split('\n').Single(line => line.StartsWith($"» watch watch gets {request}: ", StringComparison.Ordinal)).Split(": ", 2)[1]).RootElement;
            Assert.True(Answer("ChangeLocation").GetProperty("Data").GetBoolean());
            // After the location change the watch reports application state 1 at Airport.
            Assert.Equal(1, Answer("UserState").GetProperty("ApplicationStateModel").GetProperty("ApplicationState").GetInt32());
            Assert.Equal("Airport", Answer("UserState").GetProperty("ApplicationStateModel").GetProperty("LocationName").GetString());
            Assert.Equal("Airport", Answer("Locations").GetProperty("Data").EnumerateArray().Single().GetProperty("Name").GetString());
            // Only the first line of each task description is compared, and in this order.
            Assert.Equal(new[] { "Mop the floors", "Produce delivery", "Dairy order" }, Answer("Tasks").GetProperty("Data").EnumerateArray().Select(task => task.GetProperty("Description").GetString().Split('\n')[0]));
            Assert.Contains(Answer("Metrics").GetProperty("Data").EnumerateArray(), metric => metric.GetProperty("Name").GetString() == "Sales");
            // ChangeLocation synced today's tasks a moment ago, and a sync is due only every ten minutes
            Assert.False(Answer("RefreshData").GetProperty("Data").GetBoolean());
            // Exactly one GET alerts/todays/tasks line appears in the log for the whole run.
            Assert.Single(server.Requests, request => request == "GET alerts/todays/tasks");
        }

        [Fact]
        public void Watch_GetsTheTasks_OfALocationWithoutOpeningTimes()
        {
            // Location 1003's openTimes is replaced by an empty object, and the changed seed is
            // written to a temporary file that the server loads.
            var seed = JsonNode.Parse(File.ReadAllText(Path.Combine(AppProcess.RepositoryRoot(), "stubs", "Server", "seed.json")));
            seed["locations"].AsArray().Single(location => (int)location["id"] == 1003)["openTimes"] = new JsonObject();
            var seedFile = Path.Combine(Directory.CreateTempSubdirectory().FullName, "seed.json");
            File.WriteAllText(seedFile, seed.ToJsonString());
            using var server = new ServerProcess(null, seedFile);

            // Harbor's weekly count hides its due time, which the watch takes from the location's opening time
            var screen = AppProcess.Run(AppProcess.SignIn(server.Url, "manager", "secret") + "\ntap 5\nwatch RefreshData\nwatch Tasks");

            // No line may start with "! ", and the Tasks answer must be for location 1003 and
            // include Weekly count.
            Assert.DoesNotContain("\n! ", screen);
            Assert.Contains("» watch watch gets Tasks: {\"ApplicationStateModel\":{\"LocationId\":1003,", screen);
            Assert.Contains("\"Description\":\"Weekly count\"", screen);
        }

        [Fact]
        public void Analytics_RecordTheLogIn_AndTheScreensVisited()
        {
            using var server = new ServerProcess();

            var screen = AppProcess.Run(AppProcess.SignIn(server.Url, "clerk", "clerk1"));

            // The sign-in event must carry the location name, and Home's screen view must be
            // recorded.
            Assert.Matches(@"» app center event LogIn \{.*LocationName=Airport", screen);
            Assert.Contains("» firebase event screen_view {screen_name=RealTime. Home}", screen);
        }

        [Fact]
        public void OldAndroid_HomeShowsTheReminder_OnceAWeek()
        {
            using var server = new ServerProcess();
            var folder = Directory.CreateTempSubdirectory().FullName;
            // SDK 29 for both runs; the shared folder makes the second run a later start within
            // the same week.
            var oldAndroid = new Dictionary<string, string> { ["STANDIN_SDK_INT"] = "29" };

            var first = AppProcess.Run(AppProcess.SignIn(server.Url, "clerk", "clerk1"), folder, oldAndroid);
            var next = AppProcess.Run("show", folder, oldAndroid);

            Assert.Contains("+-- alert: Unsupported OS version", first);
            // Device registration reports platform version 10 for SDK 29.
            Assert.Contains(server.Requests, request => request.StartsWith("POST v2/login/register/device", StringComparison.Ordinal) && request.Contains("\"DevicePlatformVersion\":\"10\""));
            // The second run shows no alert, so the reminder is not repeated within the week.
            Assert.DoesNotContain("+-- alert", next);
        }
    }
}
