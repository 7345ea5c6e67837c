/*
 * Runs the task screens in the text host as scripts against a shared ServerProcess fixture. The
 * reminder test uses a server of its own, running in a time zone picked at run time. The summary
 * lists each location as "name | first count | second count", and the two figures under Total
 * Tasks are the column sums, e.g. 1+2+0 = 3 and 2+3+1 = 6. Settings written under a temporary
 * folder are read back by a second AppProcess.Run on the same folder. Installed companion apps and
 * the time zone reach the host through the settings dictionary passed to AppProcess.Run.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using RealTime.Tests.Server;
using Xunit;

namespace RealTime.Tests.Start
{
    /// <summary>The task jobs as a user runs them in the text host, against the server stand-in at 14:30.</summary>
    public class TasksJobsTests : IClassFixture<ServerProcess>
    {
        /// <summary>
        /// Shared by the tests that only read tasks.
        /// </summary>
        private readonly ServerProcess _server;

        public TasksJobsTests(ServerProcess server)
        {
            _server = server;
        }

        /// <summary>The manager on Downtown, then the Tasks tab: the summary of the three locations.</summary>
        private string ManagerTasks => AppProcess.SignIn(_server.Url, "manager", "secret") + "\ntap 4\ntap 17";

        [Fact]
        public void TaskSummary_CountsEachLocationsTasks_AndTheSearchNarrowsIt()
        {
            // The search narrows the summary to Harbor.
            var screen = AppProcess.Run(ManagerTasks + "\ntap 2\ntype 2 har");

            var summary = AppProcess.Last(screen, "TaskSummaryPage");
            Assert.Contains("Total Tasks\n3\n6\n[4] (pull to refresh)\n[5] - Airport | 1 | 2\n[6] - Downtown | 2 | 3\n[7] - Harbor | 0 | 1", screen);
            Assert.Contains("[2] Search: \"har\"\n[3] (Cancel)\n[4] (pull to refresh)\n[5] - Harbor | 0 | 1\n[6] <tab_single>", summary);
        }

        [Fact]
        public void TaskSettings_FilterTypesAndSortByOverdue_AndAreKeptForTheNextStart()
        {
            var folder = Directory.CreateTempSubdirectory().FullName;

            // The taps choose the Overdue sort and change the type filter in the task settings,
            // using a folder so that the choices persist.
            var screen = AppProcess.Run(ManagerTasks + "\ntap 3\ntap 3\ntap 12\ntap 13", folder);

            Assert.Contains("[2] Location Name | <checkmark>\n[3] Overdue\nFILTER BY\n[4] Deselect All\n[5] - Inventory Count", screen);
            // With the filter, Airport's first count drops to 0 and the first total to 1, while
            // the second total stays 6. The rows are ordered by overdue count, so Downtown with 1
            // comes first.
            var expected = "Total Tasks\n1\n6\n[4] (pull to refresh)\n[5] - Downtown | 1 | 3\n[6] - Airport | 0 | 2\n[7] - Harbor | 0 | 1";
            Assert.Contains(expected, AppProcess.Last(screen, "TaskSummaryPage"));
            // A fresh start on the same folder shows the same filtered, sorted summary.
            Assert.Contains(expected, AppProcess.Run("show", folder));
        }

        [Fact]
        public void TasksOfALocation_ShowOverdueAndUpcoming_FromTheSummaryOrTheTabOfASingleLocation()
        {
            var screen = AppProcess.Run(ManagerTasks + "\ntap 6\ntap 5\ntap 3\nback\ntap 7");

            // The last render of Downtown's task list, chosen by its heading.
            var downtown = screen.Split("== TaskLocationPage").Last(page => page.Contains("Downtown\n"));
            Assert.Contains("Downtown\n[3] (pull to refresh)\n# Overdue | 2", downtown);
            Assert.Contains("] - Cleaning | Clean the fryers | ", downtown);
            Assert.Contains("# Upcoming | 3", downtown);
            Assert.Contains("] - Vendor Order - Need to Order | Bakery order | ", downtown);
            // a task whose due time the server doesn't show has its date alone
            Assert.Matches(@"\] - Inventory Count \| Weekly count \| [\d/]+\n", AppProcess.Last(screen, "TaskLocationPage"));

            // A clerk with one location gets the tab with its own menu instead of the summary.
            var clerk = AppProcess.Run(AppProcess.SignIn(_server.Url, "clerk", "clerk1") + "\ntap 16");
            Assert.Contains("== TaskLocationWithMenuPage ==\n[1] <master_icon>\nTasks\n[2] <filter_default>\nAirport\n[3] (pull to refresh)\n# Overdue | 1", clerk);
        }

        [Fact]
        public void CounterAndReconciler_OpenWithTheServersSession_OrShowTheServersReason()
        {
            // Tells the host which apps count as installed; the last test runs without it and gets
            // the install alert instead.
            var installed = new Dictionary<string, string> { ["STANDIN_INSTALLED_APPS"] = "ctcounter,ctreconciler,ctreconciler-createvo" };

            var screen = AppProcess.Run(ManagerTasks + "\ntap 6\ntap 5\ntap 8\ntap 12\ntap 14\ntap 16\nanswer ok\nback\ntap 5\ntap 11\nanswer ok\ntap 9", settings: installed);

            // The session is handed to Counter along with the URL-encoded server address.
            Assert.Contains($"» open ctcounter://counter/?serverUrl={System.Web.HttpUtility.UrlEncode(_server.Url)}&userSession=", screen);
            // navigationData is URL-encoded JSON: %7b is "{", %22 is '"' and %3a is ":".
            Assert.Matches("» open ctreconciler://reconciler/\\?serverUrl=.*&navigationData=%7b%22VendorOrderId%22", screen);
            Assert.Matches("» open ctreconciler://reconciler/\\?serverUrl=.*&navigationData=%7b%22VendorId%22%3a42", screen);
            Assert.Contains("| The vendor is no longer eligible to receive this order.", screen);
            Assert.Contains("+-- alert: Order Canceled", screen);
            // an order dated more than a week away
            Assert.Contains("+-- alert: Order Unavailable\n| The order is not available.", screen);
        }

        [Fact]
        public void TodaysTaskList_SyncedForTheWatch_SetsReminders_AndATappedReminderOpensIt()
        {
            // the device is where it is about noon now, so that today's reminders are still ahead at any hour of the run
            var offset = 12 - System.DateTime.UtcNow.Hour;
            var zone = offset > 0 ? $"Etc/GMT-{offset}" : $"Etc/GMT+{-offset}";
            // The server and the app (through TZ) both use that zone, so the clock times checked
            // below hold.
            using var server = new ServerProcess(zone);

            // The script triggers the watch sync, fires the alarm and taps notification 1.
            var screen = AppProcess.Run(AppProcess.SignIn(server.Url, "clerk", "clerk1") + "\nwatch RefreshData\nalarm\nnotification 1", settings: new Dictionary<string, string> { ["TZ"] = zone });

            Assert.Contains("» alarm set for 22:45", screen);
            Assert.Contains("» notification 1 Vendor Order Receive is due soon: Due in 30 minutes: Produce delivery", screen);
            Assert.Contains("[3] - Cleaning | Mop the floors | 00:00 | - | 01:00\n[4] - Vendor Order Receive | Produce delivery | 22:15 | - | 23:15\n[5] - Vendor Order - Need to Order | Dairy order",
                AppProcess.Last(screen, "TaskListPage"));
        }

        [Fact]
        public void Counter_NotInstalled_LeadsToItsStorePage()
        {
            // No apps are listed as installed, so Counter draws the install alert, and answering
            // install opens its store page.
            var screen = AppProcess.Run(ManagerTasks + "\ntap 6\ntap 5\ntap 8\nanswer install");

            Assert.Contains("+-- alert: Install application\n| Counter is not installed or is out of date. Do you want to install it?", screen);
            Assert.Contains("» open market://details?id=com.quavito.InventoryMobile.Android", screen);
        }
    }
}
