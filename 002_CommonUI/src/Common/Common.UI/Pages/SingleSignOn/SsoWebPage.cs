/*
 * Builds a single-sign-on screen: a header grid with a logo, done button, host name label and
 * refresh button sits above a web view that shares its cell with an error overlay. Initialize
 * creates every control and the grid; BuildLayout, ApplyStyles and SetBindings use the fields it
 * fills, so it has to run first. The page hands its own URL-loading command to the view model,
 * which loads addresses by executing it. A connection error shows the overlay, and a loaded page
 * or a refresh hides it again.
 */
using System.Windows.Input;
using Common.Helpers;
using Common.Infrastructure;
using Common.Resources;
using Common.UI.CustomContorls;
using Common.UI.CustomControls;
using Common.UI.Extensions;
using Common.UI.ViewModels.SingleSignOn;
using Common.UI.Views.SingleSignOn;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.AndroidSpecific;

namespace Common.UI.Pages.SingleSignOn
{
	public class SsoWebPage : BaseNotifiedPage<SsoWebViewModel>
	{
		/// <summary>
		/// With OneWayToSource, the value flows from this page to the bound view model property,
		/// not the other way.
		/// </summary>
		public static readonly BindableProperty LoadUrlCommandProperty =
			BindingHelper.Create<SsoWebPage, ICommand>(nameof(LoadUrlCommand), null, null, BindingMode.OneWayToSource);

		public ICommand LoadUrlCommand
		{
			get => (ICommand)GetValue(LoadUrlCommandProperty);
			set => SetValue(LoadUrlCommandProperty, value);
		}

		private ExtendedLabel _hostNameLabel;

		private ImageButton _refreshButton;

		private ExtendedWebView _webView;

		private Frame _backgroundFrame;

		private Grid _mainGrid;

		private Image _logoImage;

		private SeparatorView _separatorView;

		private ExtendedButton _doneButton;

		private WebViewErrorView _errorView;

		public SsoWebPage()
			: base(false, false, true, false)
		{
		}

		public override void Initialize()
		{
			base.Initialize();

			_logoImage = new Image
			{
				AutomationId = $"{GetType().Name}__logoImage",
				Source = "logo_icon",
				VerticalOptions = LayoutOptions.Center,
				HeightRequest = 45,
				Aspect = Aspect.AspectFit
			};

			_hostNameLabel = new ExtendedLabel
			{
				AutomationId = $"{GetType().Name}__hostNameLabel",
				VerticalTextAlignment = TextAlignment.Center,
				HorizontalTextAlignment = TextAlignment.Center,
				LineBreakMode = LineBreakMode.TailTruncation
			};

			_doneButton = new ExtendedButton
			{
				Text = CommonResources.DoneButton,
				AutomationId = $"{GetType().Name}__doneButton",
				VerticalOptions = LayoutOptions.Center,
				HorizontalOptions = LayoutOptions.Start,
				TranslationY = 1
			};

			_separatorView = new SeparatorView(AppResources.Colors.WebViewSeparatorColor)
			{
				AutomationId = $"{GetType().Name}__separatorView"
			};

			_webView = new ExtendedWebView
			{
				AutomationId = $"{GetType().Name}__webView",
				ConnectionErrorOccuredCommand = new ThreadSafeCommand(OnConnectionErrorOccured, 300)
			};
			_webView.PageLoaded += WebViewOnPageLoaded;

			_refreshButton = new ImageButton
			{
				AutomationId = $"{GetType().Name}__refreshButton",
				Source = ImageSource.FromFile("refresh_webview"),
				VerticalOptions = LayoutOptions.Center,
				HorizontalOptions = LayoutOptions.End,
				Padding = 10,
				WidthRequest = 58,
				BackgroundColor = Color.Transparent,
				Command = new ThreadSafeCommand(OnRefreshWebViewCommand, 300)
			};

			_backgroundFrame = new Frame
			{
				AutomationId = $"{GetType().Name}__backgroundFrame",
				CornerRadius = 15,
				HasShadow = false,
				BackgroundColor = AppResources.Colors.Gray100
			};

			_errorView = new WebViewErrorView
			{
				IsVisible = false
			};

			// Row 1 holds the logo, row 3 the header controls, row 4 the one-unit separator and
			// row 5 the web view, which takes the remaining height; rows 0 and 2 hold no child.
			// Columns split 1:3:1, so on a 375-wide page the sides get 75 each and the middle gets
			// 225.
			_mainGrid = new Grid
			{
				AutomationId = $"{GetType().Name}__mainGrid",
				RowSpacing = 0,
				ColumnSpacing = 0,
				RowDefinitions =
					{
						new RowDefinition {Height = new GridLength(21)},
						new RowDefinition {Height = new GridLength(62)},
						new RowDefinition {Height = new GridLength(17)},
						new RowDefinition {Height = new GridLength(47)},
						new RowDefinition {Height = new GridLength(1)},
						new RowDefinition {Height = GridLength.Star},
					},

				ColumnDefinitions =
					{
						new ColumnDefinition {Width = new GridLength(1, GridUnitType.Star)},
						new ColumnDefinition {Width = new GridLength(3, GridUnitType.Star)},
						new ColumnDefinition {Width = new GridLength(1, GridUnitType.Star)},
					}
			};

			// Arguments are left, right, top, bottom with exclusive ends, so this frame spans all
			// three columns and rows 3 to 5; being added first, it draws behind the later
			// children.
			_mainGrid.Children.Add(_backgroundFrame, 0, 3, 3, 6);
			_mainGrid.Children.Add(_logoImage, 1, 2, 1, 2);
			_mainGrid.Children.Add(_doneButton, 0, 1, 3, 4);
			_mainGrid.Children.Add(_hostNameLabel, 1, 2, 3, 4);
			_mainGrid.Children.Add(_refreshButton, 2, 3, 3, 4);
			_mainGrid.Children.Add(_separatorView, 0, 3, 4, 5);
			_mainGrid.Children.Add(_webView, 0, 3, 5, 6);
			// Added after the web view in the same cell, so the error view draws on top of it when
			// visible.
			_mainGrid.Children.Add(_errorView, 0, 3, 5, 6);

			// The command is set here so the OneWayToSource binding in SetBindings can push this
			// instance into the view model's LoadUrlCommand.
			SetValue(LoadUrlCommandProperty, new ThreadSafeCommand(OnLoadUrlCommand, 300));
		}

		public override void BuildLayout()
		{
			base.BuildLayout();
			// The grid is pinned at the origin and resized with the parent layout's width and
			// height.
			RootRelativeLayout.Children.Add(_mainGrid,
				Constraint.Constant(0),
				Constraint.Constant(0),
				Constraint.RelativeToParent((layout) => layout.Width),
				Constraint.RelativeToParent((layout) => layout.Height));
		}

		public override void ApplyStyles()
		{
			base.ApplyStyles();
			ProtectedRootRelativeLayout.BackgroundColor = AppResources.Colors.Gray100;
			_hostNameLabel.SetStyle(AppResources.Styles.HostNameLabel);
			_doneButton.SetStyle(AppResources.Styles.WebViewDoneButton);
		}

		public override void SetBindings()
		{
			base.SetBindings();
			_hostNameLabel.SetBinding(Label.TextProperty, $"{nameof(ViewModel.HostName)}");
			_doneButton.SetBinding(Button.CommandProperty, $"{nameof(ViewModel.BackCommand)}");
			_webView.SetBinding(ExtendedWebView.PageLoadedCommandProperty, $"{nameof(ViewModel.PageLoadedCommand)}");
			this.SetBinding(LoadUrlCommandProperty, nameof(ViewModel.LoadUrlCommand), BindingMode.OneWayToSource);
			_webView.SetBinding(ExtendedWebView.StopLoadingCommandProperty, $"{nameof(ViewModel.StopLoadingCommand)}");
		}

		protected override void OnAppearing()
		{
			base.OnAppearing();
			// On Android, Resize shrinks the window for the soft keyboard instead of panning it
			// while this page shows; OnDisappearing sets Pan when the page goes away.
			if (Device.RuntimePlatform == Device.Android)
			{
				Xamarin.Forms.Application.Current.On<Android>().UseWindowSoftInputModeAdjust(WindowSoftInputModeAdjust.Resize);
			}
		}

		protected override void OnDisappearing()
		{
			if (Device.RuntimePlatform == Device.Android)
			{
				Xamarin.Forms.Application.Current.On<Android>().UseWindowSoftInputModeAdjust(WindowSoftInputModeAdjust.Pan);
			}

			base.OnDisappearing();
		}

		/// <summary>
		/// Shows the overlay over the web view; it stays until a page loads or the user refreshes.
		/// </summary>
		private void OnConnectionErrorOccured()
		{
			_errorView.IsVisible = true;
		}

		private void WebViewOnPageLoaded(object sender, string e)
		{
			_errorView.IsVisible = false;
		}

		private void OnRefreshWebViewCommand()
		{
			// Only a URL source can be reloaded; a null or non-URL source leaves the page as it
			// is.
			if (!(_webView.Source is UrlWebViewSource source))
			{
				return;
			}

			// The URL is read before the web view is cleared, then set on a new source object so
			// the page loads again from that address.
			var url = source.Url;
			_webView.ClearWebView();
			_webView.Source = new UrlWebViewSource
			{
				Url = url
			};
			_errorView.IsVisible = false;
		}
		
		/// <summary>
		/// The parameter is cast to string, so a non-string argument throws InvalidCastException
		/// and null yields a null Url.
		/// </summary>
		private void OnLoadUrlCommand(object parameter)
		{
			_webView.Source = new UrlWebViewSource
			{
				Url = (string) parameter
			};
		}
	}
}
