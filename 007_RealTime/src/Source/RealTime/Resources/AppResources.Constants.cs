/*
 * Holds layout sizes and limits for the app's views. Const fields are fixed at compile time,
 * static readonly fields are computed once when the class is first used, and StatusBarPadding is
 * recomputed on every read so it follows the current safe area.
 */
using Xamarin.Forms;
using Common.Resources;
using Common.Infrastructure.AppState;
using Common.Infrastructure.Extensions;

namespace RealTime.Resources
{
    public static partial class AppResources
    {
        public static class Constants
        {
            public const int MaxLocationCountInCollapsedMode = 5;
            public const int MinLocationCountForBottomCollapseButton = 50;
            public const double CheckUpdateIntervalMinutes = 10;
            public const double DisabledViewOpacity = 0.6;
            /// <summary>
            /// Uses 20 when the safe area is zero, otherwise truncates its top inset to an int
            /// (44.7 becomes 44), and then passes that value through OnPlatform with 0.
            /// </summary>
            public static double StatusBarPadding => (BaseAppSettings.Instance.SafeArea.IsZero() ? 20 : (int)BaseAppSettings.Instance.SafeArea.Top).OnPlatform(0);
            public static readonly int BottomMenuHeight = 50.DeviceValue();
            public static readonly int LocationsItemHeight = 30.OnDevice(50);
            public static readonly int TaskItemHeight = 80.OnDevice(80);
            public static readonly int PagerMaximumVisibleItems = 5.OnDevice(9);
            public static readonly int CardsCornerRadius = 10;
            public static readonly double CheckBoxImageSize = 22.OnDevice(38);
            public static readonly double ExpandCollapseImageWidth = 12.DeviceValue();
            public static readonly int NewListViewRowHeight = 60.DeviceValue();
            public static readonly int OpenAppListViewRowHeight = 85.DeviceValue();
            public static readonly int ListViewGroupHeaderHeight = 50.DeviceValue();
            public static readonly int NavigationBarIconSize = 24.DeviceValue();
            public static readonly Color ListRefreshControlColor = Color.White.OnPlatform(Color.Black);
        }
    }
}
