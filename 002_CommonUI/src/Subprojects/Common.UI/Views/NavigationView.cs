/*
 * Sizes a navigation bar as the platform status bar height plus the bar height, and hosts its
 * content in a RelativeLayout. Initialize must run before BuildLayout, because BuildLayout
 * installs the layout that Initialize creates.
 */
using Common.Infrastructure.AppState;
using Common.Infrastructure.Extensions;
using static Common.Resources.AppResources;
using Xamarin.Forms;

namespace Common.UI.Views
{
	public class NavigationView : BaseView
	{
        public int NavigationBarHeight { get; set; }

        public int Height { get { return StatusBarHeight + NavigationBarHeight; } }

        /// <summary>
        /// This is static, so each constructor overwrites the one value shared by every
        /// NavigationView.
        /// </summary>
        protected static int StatusBarHeight { get; set; }

        protected static int AndroidStatusBarMiddleSectionPadding { get; set; }

        public RelativeLayout RelativeLayout { get; private set; }

        public NavigationView()
        {
            if (Device.RuntimePlatform == Device.iOS)
            {
                // A zero safe area falls back to 20, and otherwise the top inset is used, so a top
                // inset of 44 gives a StatusBarHeight of 44.
                StatusBarHeight = BaseAppSettings.Instance.SafeArea.IsZero() ? 20 : (int)BaseAppSettings.Instance.SafeArea.Top;
                AndroidStatusBarMiddleSectionPadding = 0;
            }
            else
            {
                StatusBarHeight = 0;
                AndroidStatusBarMiddleSectionPadding = DeviceExtensions.OnDevice(5, 0);
            }

            NavigationBarHeight = Constants.NavigationBarHeight;
        }

        public override void Initialize()
        {
            base.Initialize();

            HorizontalOptions = LayoutOptions.FillAndExpand;
            // Height is captured here, so later changes to NavigationBarHeight do not update
            // HeightRequest.
            HeightRequest = Height;
            RelativeLayout = new RelativeLayout();
        }

        public override void BuildLayout()
        {
            base.BuildLayout();

            Content = RelativeLayout;
        }
    }
}
