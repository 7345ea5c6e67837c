/*
 * Lays out a clarification screen whose content comes entirely from a BaseClarificationViewModel:
 * a logo or title, a message, an image and one button, stacked in a four-row grid that fills the
 * root relative layout. Initialize creates the controls, so it has to run before BuildLayout,
 * ApplyStyles and SetBindings, which all use those fields. Each control's content and the button's
 * command come from the view model through bindings. The Title value decides whether the logo or
 * the title label shows in their shared first row. Whether a navigation bar exists changes both
 * the grid's top margin and how the back button is handled.
 */
using static Common.Resources.AppResources;
using Common.UI.Converters;
using Common.UI.CustomControls;
using Common.UI.Pages;
using Xamarin.Forms;
using Common.Infrastructure.Extensions;
using Common.UI.Extensions;
using static RealTime.Resources.AppResources;
using RealTime.ViewModels.Clarification;
using AppResources = RealTime.Resources.AppResources;

namespace RealTime.Pages.Clarification
{
    public abstract class BaseClarificationPage<TViewModel> : BasePage<TViewModel>
        where TViewModel : BaseClarificationViewModel
    {
        #region Members

        private static readonly int _imageHorizontalPadding = DeviceExtensions.DeviceValue(60);
        private static readonly int _verticalPadding = DeviceExtensions.DeviceValue(20);

        private Image _logoImage;
        private ExtendedLabel _titleLabel;
        private ExtendedLabel _messageLabel;
        private Image _image;
        private ExtendedButton _button;

        #endregion

        #region Properties

        /// <summary>
        /// This checks the NavigationBar control itself rather than the constructor flag, so it
        /// reflects what the base page actually built.
        /// </summary>
        private bool HasNavigationBar => NavigationBar != null;

        #endregion

        #region Initialize

		public override void Initialize()
        {
            base.Initialize();

            _logoImage = new Image
            {
                Margin = new Thickness(_imageHorizontalPadding, 0) { Bottom = _verticalPadding },
                Source = "logo_icon"
            };
            _titleLabel = new ExtendedLabel
            {
                Margin = new Thickness(Common.Resources.AppResources.Constants.HorizontalPadding, 0),
                HorizontalTextAlignment = TextAlignment.Center,
                Style = AppResources.Styles.Labels.Gray24
            };
            _messageLabel = new ExtendedLabel
            {
                Margin = new Thickness(Common.Resources.AppResources.Constants.HorizontalPadding, 0),
                Style = AppResources.Styles.Labels.Gray17
            };
            // End alignment pins the image to the bottom of the star-sized row, so spare height
            // collects above it.
            _image = new Image
            {
                VerticalOptions = LayoutOptions.End,
                Margin = new Thickness(_imageHorizontalPadding, 0) { Top = _verticalPadding, Bottom = DeviceExtensions.DeviceValue(55) }
            };
            _button = new ExtendedButton
            {
                HorizontalOptions = LayoutOptions.Center
            };
        }

        #endregion

        #region BuildLayout

		public override void BuildLayout()
		{
			base.BuildLayout();

			// Without a navigation bar, the top margin reserves status bar plus navigation bar
			// height, so the content starts at the same place either way. With one, the margin is
			// zero. The bottom margin adds the safe area inset.
			RootRelativeLayout.Children.Add(
				new Grid
				{
					Margin = new Thickness
					{
						Top = !HasNavigationBar ? AppResources.Constants.StatusBarPadding + Common.Resources.AppResources.Constants.NavigationBarHeight : 0,
						Bottom = DeviceExtensions.DeviceValue(55) + SafeArea.Bottom
					},
					RowSpacing = 0,
					RowDefinitions =
					{
						new RowDefinition { Height = DeviceExtensions.DeviceValue(90) },
						new RowDefinition { Height = GridLength.Auto },
						new RowDefinition { Height = GridLength.Star },
						new RowDefinition { Height = GridLength.Auto }
					},
					Children =
					{
						{ _logoImage, 0, 0 },
						{ _titleLabel, 0, 0 },
						{ _messageLabel, 0, 1 },
						{ _image, 0, 2 },
						{ _button, 0, 3 }
					}
				},
				null,
				null,
				Constraint.RelativeToParent(p => p.Width),
				Constraint.RelativeToParent(p => p.Height));
        }

        #endregion

        #region ApplyStyles

		public override void ApplyStyles()
		{
			base.ApplyStyles();

			_button.SetStyle(AppResources.Styles.AllowButton);
        }

        #endregion

        #region SetBindings

		public override void SetBindings()
        {
            base.SetBindings();

            _titleLabel.SetBinding(Label.TextProperty, nameof(ViewModel.Title));
            // The title shows when Title is non-null, and the logo binding inverts this, so
            // clearing Title swaps the title for the logo.
            _titleLabel.SetBinding(IsVisibleProperty, nameof(ViewModel.Title), BindingMode.OneWay, new NotNullVisibilityConverter());

            _logoImage.SetBinding(IsVisibleProperty, nameof(ViewModel.Title), BindingMode.OneWay, new NullVisibilityConverter());

            _messageLabel.SetBinding(Label.TextProperty, nameof(ViewModel.Message));

            _image.SetBinding(Image.SourceProperty, nameof(ViewModel.ImageSource));

            _button.SetBinding(Button.TextProperty, nameof(ViewModel.ButtonText));
            _button.SetBinding(Button.CommandProperty, nameof(ViewModel.ButtonCommand));
        }

        #endregion

        #region Constructors

        protected BaseClarificationPage(bool hasNavigationBar = false, bool hasLoadingIndicator = false)
            : base(hasNavigationBar, hasLoadingIndicator)
        {
        }

        #endregion

        #region OnBackButtonPressed

        protected override bool OnBackButtonPressed()
        {
            // Without a navigation bar this returns true, so a hardware back press does not reach
            // the base handler. With one, the base page decides.
            return !HasNavigationBar || base.OnBackButtonPressed();
        }

        #endregion
    }
};
