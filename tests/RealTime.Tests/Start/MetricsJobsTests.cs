/*
 * Drives the app in the text host by handing AppProcess.Run a newline-separated script of taps,
 * picks, typing, swipes and answers, then cuts the returned text on "== PageName" headers to check
 * the rendered tiles and list rows. Read-only tests share one ServerProcess fixture. Tests that
 * store dashboard changes start a ServerProcess of their own, so those changes stay out of the
 * shared one. Some figures are checked against the server directly: Get signs in as the clerk over
 * HTTP and returns the JSON, and ServerSales sums its hourly sales.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;
using RealTime.Tests.Server;
using Xunit;

namespace RealTime.Tests.Start
{
    /// <summary>The metrics jobs as a user runs them in the text host, against the server stand-in.</summary>
    public class MetricsJobsTests : IClassFixture<ServerProcess>
    {
        /// <summary>
        /// One fixture instance per test class, shared by every test here that leaves the server's
        /// stored state as it was.
        /// </summary>
        private readonly ServerProcess _server;

        public MetricsJobsTests(ServerProcess server)
        {
            _server = server;
        }

        /// <summary>The clerk works at Airport alone, in C$; the manager picks Downtown and may see the North node (Downtown and Airport).</summary>
        private string Clerk => AppProcess.SignIn(_server.Url, "clerk", "clerk1");

        /// <summary>A job that changes the clerk's dashboard runs against a server of its own.</summary>
        private static string ClerkOn(ServerProcess server) => AppProcess.SignIn(server.Url, "clerk", "clerk1");

        /// <summary>
        /// Only a script prefix, not a run: each test appends its own commands and passes the whole
        /// script to AppProcess.Run once.
        /// </summary>
        private string ManagerOnNorth => AppProcess.SignIn(_server.Url, "manager", "secret") + "\ntap 4\ntap 15\ntap 3\ntap 4\ntap 2";

        [Fact]
        public async Task Home_ShowsTheDaysSalesFromTheServersHours_AndAnotherDayWhenPicked()
        {
            // Both dates come from the local clock and are written as yyyy-MM-dd with the
            // invariant culture, so the picked value matches the date field the screen prints.
            var yesterday = DateTime.Today.AddDays(-1);

            // The returned text holds every page the host rendered during the run, in order.
            var screen = AppProcess.Run(Clerk + "\ntap 3\npick 2 " + yesterday.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture));

            // Only Home renders that carry a Sales tile at [4] are kept, so home[0] shows today's
            // figures and home.Last() shows the render after the pick.
            var home = screen.Split("== HomePage").Where(page => page.Contains("[4] (Sales: ")).ToList();
            Assert.Contains($"Airport\n[2] date: {DateTime.Today:yyyy-MM-dd}\n[3] (Refreshed at ", home[0]);
            // ServerSales gives a whole number, and :N0 writes it with group separators of the
            // current culture, so 12345 prints as 12,345 under en-US.
            Assert.Contains($"(Sales: C${await ServerSales(DateTime.Today):N0})", home[0]);
            Assert.Contains($"[2] date: {yesterday:yyyy-MM-dd}", home.Last());
            Assert.Contains($"(Sales: C${await ServerSales(yesterday):N0})", home.Last());
        }

        [Fact]
        public void Consolidated_SumsTheNodesLocations_AndDrillDown1SortsItsRowsAndOpensALocation()
        {
            // The three taps after the North Home open the Sales drill-down, sort it by its
            // Location header and open the row at [9].
            var screen = AppProcess.Run(ManagerOnNorth + "\ntap 5\ntap 2\ntap 9");

            var home = AppProcess.Last(screen, "HomePage");
            Assert.Contains("Consolidated View (North)", home);
            // The first three rows after the first DrillDown1 render are the All Locations total,
            // followed by the node's two locations.
            var rows = screen.Substring(screen.IndexOf("== DrillDown1Page", StringComparison.Ordinal)).Split('\n').Where(IsRow).Take(3).ToList();
            Assert.Contains("All Locations | $", rows[0]);
            // The total row must equal the sum of the two locations, e.g. 3,000 = 1,000 + 2,000.
            Assert.Equal(Money(rows[0]), Money(rows[1]) + Money(rows[2]));
            Assert.Contains($"(Sales: ${Money(rows[0]):N0})", home);
            var sorted = AppProcess.Last(screen, "DrillDown1Page");
            // [\s\S]* crosses line breaks. A descending sort by name puts Downtown, the current
            // location marked "*", at [8] above Airport at [9].
            Assert.Matches(@"\[2\] Location \| <icon_sort_desc>[\s\S]*\[8\] \* Downtown[\s\S]*\[9\] - Airport", sorted);
            Assert.Contains("Sales\nLocation: Airport", AppProcess.Last(screen, "DrillDown2Page"));
        }

        [Fact]
        public void Consolidated_SalesVariance_IsTheNodesSalesLessItsForecast()
        {
            // The Sales Variance tile is added to the stored dashboard, so this test runs on a
            // server that no other test reads.
            using var server = new ServerProcess();
            // the manager on North adds the Sales Variance tile, which goes to a second page, and opens its drill-down
            var screen = AppProcess.Run(AppProcess.SignIn(server.Url, "manager", "secret") + "\ntap 4\ntap 15\ntap 3\ntap 4\ntap 2\nmenu\ntap 8\ntap 2\ntype 2 sales variance\ntap 4\ntap 5\ntap 3\nswipe left\ntap 5");

            // The first row of the last drill-down render is the All Locations row, cut into its
            // name and its number cells.
            var all = AppProcess.Last(screen, "DrillDown1Page").Split('\n').First(IsRow).Split(" | ");
            // NumberStyles.Number accepts a sign and thousands separators, so "$-1,250" parses as
            // -1250 once the leading "$" is trimmed.
            decimal Cell(int column) => decimal.Parse(all[column].TrimStart('$'), NumberStyles.Number, CultureInfo.InvariantCulture);
            Assert.EndsWith("] - All Locations", all[0]);
            // Variance is column 1 less column 2, e.g. 10,000 - 11,250 = -1,250 in column 3.
            Assert.Equal(Cell(1) - Cell(2), Cell(3));
            Assert.Contains($"(Sales Variance: ${Cell(3):N0})", AppProcess.Last(screen, "HomePage"));
        }

        [Fact]
        public void DrillDown2_ListsTheHours_MarksTheLatest_AndSwipesToTheNextMetric()
        {
            // Tapping the clerk's Sales tile opens the hourly drill-down; the swipe moves it on to
            // the next metric.
            var screen = AppProcess.Run(Clerk + "\ntap 4\nswipe left");

            var sales = screen.Substring(screen.IndexOf("== DrillDown2Page", StringComparison.Ordinal));
            Assert.Contains("Sales\nLocation: Airport\nActual\nForecast\nchart: Actual ", sales);
            // The 14:00 row must have a non-zero actual amount (its first digit is 1-9), a
            // forecast and a percentage.
            Assert.Matches(@"- 14:00 \| C\$[1-9][\d,]* \| C\$[\d,]+ \| [\d.]+ %\n", sales);
            Assert.Contains("- 15:00 | C$0 | C$", sales);
            // The row marked "*" is the current hour held within 7..22: at 03:xx it is 07, at
            // 23:xx it is 22, and at 14:xx it is 14.
            var latest = Math.Clamp(DateTime.Now.Hour, 7, 22);
            Assert.Contains($"] * {latest:00}:00 |", sales);
            Assert.Contains("% Variance Sales\nLocation: Airport", AppProcess.Last(screen, "DrillDown2Page"));
        }

        [Fact]
        public async Task EditDashboard_MovesRecoloursAndRemovesTiles_AndApplyStoresThemOnTheServer()
        {
            // Own server, because the edits are applied and stored.
            using var server = new ServerProcess();
            // an eleventh tile needs a second page, which goes away again when a tile is removed
            var screen = AppProcess.Run(ClerkOn(server) + "\nmenu\ntap 8\ntap 2\ntype 2 net\ntap 4\ntap 5\nswipe right\nlong 4\ntap 10\ntap 11\nanswer red\ntap 6\ntap 3");

            // The second page added for the eleventh tile must be gone again, leaving Home as page
            // 1/1.
            Assert.StartsWith("== HomePage 1/1 ==", AppProcess.Last(screen, "HomePage"));
            Assert.Contains("[4] (Checks: ", AppProcess.Last(screen, "HomePage"));
            Assert.Contains("(Actual Net Sales: ", AppProcess.Last(screen, "HomePage"));
            Assert.Contains("[5] (Sales: ", AppProcess.Last(screen, "HomePage"));
            Assert.DoesNotContain("% Variance Sales", AppProcess.Last(screen, "HomePage"));
            // Get signs in on this test's server, not the fixture, and reads the stored tile list.
            var stored = (await Get("labor/operation/metrics/usermetrics", server)).GetProperty("contentMap").GetProperty("data").EnumerateArray().ToList();
            // Single throws when a name is missing or appears twice, so each lookup also checks
            // that the tile is stored exactly once.
            JsonElement Metric(string name) => stored.Single(metric => Field(metric, "userMetricName").GetString() == name);
            Assert.Equal(1, Field(Metric("sales"), "sequenceNumber").GetInt32());
            Assert.NotEqual(Field(Metric("checks"), "color").GetInt64(), Field(Metric("sales"), "color").GetInt64());
            Assert.False(Field(Metric("percentVarianceSales"), "visible").GetBoolean());
        }

        [Fact]
        public void EditDashboard_DiscardPutsTilesBack_AndRemovingEveryTileAsksFirst_NoKeepsThem()
        {
            // Own server, because the tiles are removed on it.
            using var server = new ServerProcess();
            // after the discard Save is disabled until the first change, so the first remove button is [5], then [6]
            var removeAll = "\ntap 5" + string.Concat(Enumerable.Repeat("\ntap 6", 9));

            // Splitting on "== " gives one element per rendered page; the last two are the page
            // with the remove-all alert and the page after answering No.
            var screens = AppProcess.Run(ClerkOn(server) + "\nmenu\ntap 8\ntap 6\ntap 1\nmenu\ntap 8" + removeAll + "\ntap 3\nanswer no").Split("== ");

            // Finds the first edit-mode Home (it still has Cancel) with no Sales tile left; the
            // page right after it is the Home that follows the discard.
            var removed = Array.FindIndex(screens, page => page.StartsWith("HomePage") && page.Contains("(Cancel)") && !page.Contains("(Sales: C$"));
            Assert.Contains("(<master_icon>)", screens[removed + 1]);
            Assert.Contains("[4] (Sales: C$", screens[removed + 1]);
            Assert.Contains("+-- alert\n| Do you want to remove all metrics from the dashboard?\n+-- answer: Yes | No", screens[^2]);
            Assert.Contains("(<master_icon>)", screens[^1]);
            Assert.Contains("[4] (Sales: C$", screens[^1]);
        }

        [Fact]
        public void EditMetrics_SearchesAllMetrics_AndTheCheckedOnesJoinHome()
        {
            using var server = new ServerProcess();
            // Own server, because the checked metric is stored on the dashboard.
            var screen = AppProcess.Run(ClerkOn(server) + "\nmenu\ntap 8\ntap 2\ntype 2 net\ntap 4\ntap 5\ntap 3");

            // Before anything is checked, the search lists only Actual Net Sales, unchecked, and
            // Done stays disabled.
            Assert.Contains("[2] Search: \"net\"\n[3] - Actual Net Sales\n  [4] <unchecked>\n(Done) disabled", screen);
            Assert.Contains("(<master_icon>)", AppProcess.Last(screen, "HomePage"));
            Assert.Contains("[4] (Actual Net Sales: C$", AppProcess.Last(screen, "HomePage"));
        }

        [Fact]
        public void SideMenu_ConvertsCurrency_SwitchesToDetailedTiles_AndHandsLinksToTheDevice()
        {
            // The script switches the side-menu options and opens the menu's links, so one text
            // holds the converted North figures, the detailed pages and the single-page layout.
            var screen = AppProcess.Run(ManagerOnNorth + "\ntap 5\nback\nmenu\ntap 6\nmenu\nmenu\ntap 3\nmenu\ntap 15\nmenu\ntap 10\ntap 3\nmenu");

            // These rows come from the first drill-down, which is rendered before the conversion,
            // so Airport is still in C$.
            var rows = screen.Substring(screen.IndexOf("== DrillDown1Page", StringComparison.Ordinal)).Split('\n').Where(IsRow).ToList();
            // The expected total adds Downtown's $ figure to Airport's C$ figure divided by 1.36
            // and floored, e.g. 1,000 + floor(1,370 / 1.36) = 1,000 + 1,007 = 2,007.
            var converted = Money(rows.Single(row => row.Contains(" Downtown"))) + Math.Floor(Money(rows.Single(row => row.Contains(" Airport"))) / 1.36m);
            var consolidated = screen.Split("== HomePage").Last(page => page.Contains("Consolidated View (North)"));
            Assert.Contains($"(Sales: ${converted:N0})", consolidated);
            var detailed = screen.Split("== HomePage").Last(page => page.StartsWith(" 1/4 ==", StringComparison.Ordinal));
            Assert.StartsWith(" 1/4 ==\n[1] (<master_icon>)\nDowntown", detailed);
            // Only the part before the carousel render is counted; its three lines ending ") long"
            // are the detailed tiles on page 1.
            Assert.Equal(3, detailed.Split("== CarouselMasterPage")[0].Split('\n').Count(line => line.EndsWith(") long", StringComparison.Ordinal)));
            var single = AppProcess.Last(screen, "HomePage");
            Assert.StartsWith("== HomePage 1/1 ==", single);
            // With the detailed tiles switched off again, all ten tiles fit on one page.
            Assert.Equal(10, single.Split('\n').Count(line => line.EndsWith(") long", StringComparison.Ordinal)));
            // No line of the output starts with "! ".
            Assert.DoesNotContain("\n! ", screen);
            // A link is handed to the device, which the host prints as "» open".
            Assert.Contains("» open https://www.example.com/terms", screen);
        }

        /// <summary>A row of a list; "* " marks the current location's.</summary>
        private static bool IsRow(string line) => line.Contains("] - ") || line.Contains("] * ");

        /// <summary>
        /// Reads the amount cell (the second " | " field) and strips any leading C and $, so "[9] -
        /// Airport | C$1,234 | ..." gives 1234 and "$" amounts parse the same way.
        /// </summary>
        private static decimal Money(string row) => decimal.Parse(row.Split(" | ")[1].TrimStart('C', '$'), NumberStyles.Number, CultureInfo.InvariantCulture);

        /// <summary>
        /// Asks for the same day's hours at location 1002 that the clerk's Home shows, with the
        /// date written MM/dd/yyyy at midnight.
        /// </summary>
        private async Task<long> ServerSales(DateTime date)
        {
            var hours = (await Get($"labor/operation/metrics/location/1002/period/60?date={date:MM/dd/yyyy} 00:00:00")).GetProperty("contentMap").GetProperty("data");
            // Hours whose sales are null count as 0. The double sum is cut to a long, so 100.6 +
            // 200.7 = 301.3 gives 301.
            return (long)hours.EnumerateArray().Sum(hour => hour.GetProperty("sales").ValueKind == JsonValueKind.Null ? 0 : hour.GetProperty("sales").GetDouble());
        }

        /// <summary>The server hands back what the app posted, in the app's own case.</summary>
        private static JsonElement Field(JsonElement item, string name) => item.EnumerateObject().First(field => string.Equals(field.Name, name, StringComparison.OrdinalIgnoreCase)).Value;

        /// <summary>What the server answers the clerk, in a session of the test's own.</summary>
        private async Task<JsonElement> Get(string path, ServerProcess server = null)
        {
            // The default handler keeps cookies, so the session set by the login below goes out
            // with the GET on the same client.
            using var client = new HttpClient { BaseAddress = new Uri((server ?? _server).Url + "/webservices/rest/mobile/") };
            // The login reply is not checked; a failed login shows up as an error from the GET.
            await client.PostAsync("login/login1?apiversion=2", new StringContent("{\"username\":\"clerk\",\"password\":\"clerk1\"}", Encoding.UTF8, "application/json"));
            // apiversion is added with "&" when the path already has a query and with "?" when it
            // does not.
            return JsonDocument.Parse(await client.GetStringAsync(path + (path.Contains('?') ? "&" : "?") + "apiversion=2")).RootElement;
        }
    }
}
