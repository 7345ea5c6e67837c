/*
 * Names the app's pages with string constants so that code refers to each page through one shared
 * value.
 */
using Xamarin.Forms;

namespace RealTime.Resources
{
    public static partial class AppResources
    {
        public static class Strings
        {
            /// <summary>
            /// As consts, these values are copied into the code that uses them. HomePageName is
            /// "Metrics" and ChooseNodePageName is "Hierarchy", which differ from the constant
            /// names.
            /// </summary>
            public const string EditMetricsPageName = "EditMetrics";
            public const string ChooseNodePageName = "Hierarchy";
            public const string DrillDown1PageName = "DrillDown1";
            public const string DrillDown2PageName = "DrillDown2";
            public const string HomePageName = "Metrics";
            public const string EditDashboardPageName = "EditDashboard";
            public const string ConsolidatedPageName = "Consolidated";
            public const string TaskListPageName = "TaskList";
            public const string NotificationSettingsPageName = "NotificationSettings";
            public const string TaskSettingsPageName = "TaskSettings";
            public const string TaskLocationPageName = "TaskLocation";
        }
    }
}
