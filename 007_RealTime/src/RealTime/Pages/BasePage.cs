using Xamarin.Forms;

using Common.Infrastructure.Extensions;
using static Common.Resources.AppResources;
using Common.UI.CustomControls;
using Common.UI.Extensions;
using Common.UI.Pages;
using RealTime.ViewModels;

namespace RealTime.Pages
{
    /// <summary>
    /// Base page implementation.
    /// </summary>
    public class BasePage<TPageViewModel> : BaseNotifiedPage<TPageViewModel> where TPageViewModel : BasePageViewModel
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="BasePage{TPageViewModel}"/> class.
        /// </summary>
        /// <param name="hasNavigationBar">Indicator showing whether page has navigation bar.</param>
        /// <param name="hasFooterBar">Indicator showing if page has footer.</param>
        public BasePage(bool hasNavigationBar = true, bool hasFooterBar = false)
            : base(hasNavigationBar, hasFooterBar, true)
        {
        }

        /// <summary>
        /// Gets the back button.
        /// </summary>
        protected ExtendedButton BackButton { get; private set; }

        /// <summary>
        /// Gets the title label.
        /// </summary>
        protected ExtendedLabel TitleLabel { get; private set; }

        /// <inheritdoc/>
        public override void Initialize()
        {
            base.Initialize();

            DeviceExtensions.OnDevice(
                null,
                () =>
                {
                    // The padding bellow allows a tap on the safeArea section. This is a patch
                    // for when there is a navigation bar on an iPhone X and tapping on the location
                    // of the emulated home button (at the bottom) leads to no action.
                    // This adds a small 12 dp section to the navigation bar which should be below
                    // its button. This is due to the design of the navigation bar where the buttons
                    // are vertically centered.
                    NavigationBar.InvalidateHeight(66);
                });
            BackButton = new ExtendedButton(AutomationId: GetType().Name + "_BackButton")
            {
                Margin = new Thickness
                {
                    // Weird behavior of tap on iOS - you need +7 physical padding to make it work.
                    Left = DeviceExtensions.OnPlatform(7, 0),
                },

                // Compensates the +7 physical left padding added when there is a back button. This prevents the title from being off center.
                ImageInsets = new Thickness { Left = -7 }
            };

            TitleLabel = new ExtendedLabel(AutomationId: GetType().Name + "_TitleLabel")
            {
                HorizontalTextAlignment = TextAlignment.Center,
                Style = Styles.PageTitleLabelStyle
            };
        }

        /// <inheritdoc />
        public override void ApplyStyles()
        {
            base.ApplyStyles();

            (ProtectedRootRelativeLayout as View).BackgroundColor = Common.Resources.AppResources.Colors.Navi900; // BaseNotifiedPage layout always creates NavyBlue900 view at the very back. It is essential to help the back navigation animation be seamless.

            BackButton.SetStyle(Styles.NavigationButtonStyle);
        }

        /// <inheritdoc />
        public override void SetBindings()
        {
            base.SetBindings();

            BackButton.SetBinding(Button.TextProperty, nameof(RealTime.ViewModels.BasePageViewModel.BackButtonText));
            BackButton.SetBinding(Button.CommandProperty, nameof(RealTime.ViewModels.BasePageViewModel.BackCommand));
            BackButton.SetBinding(Button.ImageSourceProperty, nameof(RealTime.ViewModels.BasePageViewModel.BackButtonImage));
            TitleLabel.SetBinding(Label.TextProperty, nameof(RealTime.ViewModels.BasePageViewModel.PageTitle));
        }
    }
}
