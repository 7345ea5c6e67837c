/*
 * Splash page built without navigation or progress bars. Initialize creates a centred logo; on
 * Android it stacks an animated loader beneath it, and elsewhere the logo stands alone, shifted up
 * on phones. BuildLayout must run after Initialize, because it places _content in a full-size
 * ContentView inside the root relative layout.
 */
using Common.Infrastructure.Extensions;
using Common.Infrastructure.Interfaces;
using Common.UI.CustomContorls;
using Common.UI.ViewModels.SplashScreen;
using Xamarin.Forms;

namespace Common.UI.Pages.SplashScreen
{
	public class SplashScreenPage : BasePage<SplashScreenViewModel>
	{
		private Image _logoImage;
		private View _content;

		public SplashScreenPage()
			: base(hasNavigationBar: false, hasProgressBar: false)
		{
		}

		public override void Initialize()
		{
			base.Initialize();

			_logoImage = new Image
							{
								VerticalOptions = LayoutOptions.Center,
								HorizontalOptions = LayoutOptions.Center,
								Source = "splash_logo",
							};

			if(Device.RuntimePlatform == "Android")
			{
				var logoLoader = new AnimatedSvgLoader
								{
									HorizontalOptions = LayoutOptions.FillAndExpand,
									HeightRequest = 50,
								};

				_content = new StackLayout
								{
									VerticalOptions = LayoutOptions.Center,
									Spacing = 47,
									Children = { _logoImage, logoLoader },
								};
			}
			else
			{
				// Phones get a top margin of -10 when IsDeviceGreaterThanIphone8 returns true and
				// -20 otherwise; other idioms, such as tablets, get 0.
				var margin = Device.Idiom == TargetIdiom.Phone
								? DependencyService.Get<IDeviceInfo>().IsDeviceGreaterThanIphone8()
									? -10
									: -20
								: 0;

				_logoImage.Margin = new Thickness(0, margin, 0, 0);
				_content = _logoImage;
			}
		}

		public override void BuildLayout()
		{
			base.BuildLayout();

			// The X and Y constraints are null, so the view sits at the origin, with its width and
			// height tied to the parent's.
			RootRelativeLayout
				.Children.Add(new ContentView
				{
					Content = _content,
				}, null, null,
				Constraint.RelativeToParent(p => p.Width),
				Constraint.RelativeToParent(p => p.Height));
		}
	}
}
