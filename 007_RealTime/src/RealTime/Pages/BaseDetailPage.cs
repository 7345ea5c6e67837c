/*
 * Builds the shared frame for detail pages whose view models derive from BaseDetailPageViewModel.
 * It puts a burger icon and a title into the navigation bar, and adds a tab bar in a new bottom
 * row of the root grid. Initialize creates the controls, BuildLayout places them and SetBindings
 * wires them. The later two use fields that only Initialize sets, so it has to run first. Tapping
 * the burger runs the view model's ShowMasterCommand, and the tab bar shows the view model's
 * NavigationTabs.
 */
using Xamarin.Forms;

using Common.Infrastructure.Extensions;
using static Common.Resources.AppResources;
using Common.UI.CustomControls;
using Common.UI.Pages.Master;

using static RealTime.Resources.AppResources;
using RealTime.ViewModels;
using RealTime.Views;

namespace RealTime.Pages
{
    /// <summary>
    /// Base detail <see cref="DetailPage{TViewModel}"/> implementation.
    /// </summary>
    /// <typeparam name="TViewModel">Type of associated view model.</typeparam>
    public abstract class BaseDetailPage<TViewModel> : DetailPage<TViewModel>
        where TViewModel : BaseDetailPageViewModel
    {
        /// <summary>
        /// Tap on burger gesture recognizer.
        /// </summary>
        private TapGestureRecognizer _burgerRecognizer;

        /// <summary>
        /// Content view for burger
        /// </summary>
        private ContentView _burgerContentView;

        /// <summary>
        /// Label with title of page
        /// </summary>
        private ExtendedLabel _titleLabel;

        /// <summary>
        /// Burger image
        /// </summary>
        private Xamarin.Forms.Image _burgerImage;

        /// <summary>
        /// Tab bar.
        /// </summary>
        private TabBar _tabBar;

        /// <summary>
        /// Initializes a new instance of the <see cref="BaseDetailPage{TViewModel}"/> class.
        /// </summary>
        protected BaseDetailPage()
            : base(true, false, true)
        {
        }

        /// <inheritdoc /> 
        public override void Initialize()
        {
            base.Initialize();

            // The recognizer is kept in a field so SetBindings can later bind its Command.
            _burgerRecognizer = new TapGestureRecognizer();
            // The shared carousel header image size is used when it is not empty. Otherwise the
            // image falls back to device-scaled values of 16 high by 25 wide.
            _burgerImage = new Xamarin.Forms.Image
            {
                AutomationId = GetType().Name + "__burgerImage",
                VerticalOptions = LayoutOptions.Center,
                HeightRequest = (Common.Resources.AppResources.Constants.CarouselHeaderImageSize.IsEmpty == false) ? Common.Resources.AppResources.Constants.CarouselHeaderImageSize.Height : DeviceExtensions.DeviceValue(16),
                WidthRequest = (Common.Resources.AppResources.Constants.CarouselHeaderImageSize.IsEmpty == false) ? Common.Resources.AppResources.Constants.CarouselHeaderImageSize.Width : DeviceExtensions.DeviceValue(25),
                Margin = new Thickness { Right = Common.Resources.AppResources.Constants.HorizontalPadding },
                Source = "master_icon",
            };
            // The recognizer sits on this vertically filling wrapper rather than on the image, so
            // the tap target is taller than the icon.
            _burgerContentView = new ContentView
            {
                AutomationId = GetType().Name + "__burgerContentView",
                VerticalOptions = LayoutOptions.FillAndExpand,
                Content = _burgerImage,
                GestureRecognizers = { _burgerRecognizer }
            };
            // This text is only a starting value; SetBindings replaces it with a binding to
            // PageTitle.
            _titleLabel = new ExtendedLabel(AutomationId: GetType().Name + "__titleLabel")
            {
                HorizontalTextAlignment = TextAlignment.Center,
                Text = MobileResources.TaskListPageTitle,
                Style = Common.Resources.AppResources.Styles.PageTitleLabelStyle
            };
            // No tabs are set here; they arrive through the TabsSource binding in SetBindings.
            _tabBar = new TabBar
            {
                BackgroundColor = Common.Resources.AppResources.Colors.Navi600,
                LabelStyle = RealTime.Resources.AppResources.Styles.Labels.InactiveSmallBold,
                LabelStyleSelected = RealTime.Resources.AppResources.Styles.Labels.PrimarySmallBold,
            };
        }

        /// <inheritdoc /> 
        public override void BuildLayout()
        {
            base.BuildLayout();

            // On Android only, the middle section's top padding is reset to zero before items are
            // added to the bar.
            if (Device.RuntimePlatform == Device.Android)
            {
                NavigationBar.InvalidateMiddleSectionTopPadding(0);      
            }

            // The burger is added before the title.
            NavigationBar.AddItems(_burgerContentView, _titleLabel);
            RootGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            // The row added just above is the last one, so Count - 1 is its index. For example,
            // with two rows from the base layout it becomes row 2, and the tab bar sits under all
            // earlier content.
            RootGrid.Children.Add(_tabBar, 0, RootGrid.RowDefinitions.Count - 1);
        }

        /// <inheritdoc /> 
        public override void SetBindings()
        {
            base.SetBindings();

            _titleLabel.SetBinding(Label.TextProperty, nameof(RealTime.ViewModels.BaseDetailPageViewModel.PageTitle));
            _burgerRecognizer.SetBinding(TapGestureRecognizer.CommandProperty, nameof(RealTime.ViewModels.BaseDetailPageViewModel.ShowMasterCommand));
            // Each binding path is a property name that is resolved against the page's binding
            // context.
            _tabBar.SetBinding(TabBar.TabsSourceProperty, nameof(ViewModel.NavigationTabs));
        }
    }
}
