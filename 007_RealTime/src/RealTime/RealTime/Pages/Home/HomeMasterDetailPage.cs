/*
 * Shows the home flyout page, widening its side menu to two thirds of the screen and updating the
 * flyout each time the page appears or IsPresented changes.
 */
using Common.Infrastructure.Extensions;
using Common.UI.Pages.Master;
using Common.UI.ViewModels.Master;
using RealTime.ViewModels.Home;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace RealTime.Pages.Home
{
	public class HomeMasterDetailPage : ExtendedFlyoutPage<HomeMasterDetailViewModel>
	{
		public HomeMasterDetailPage()
		{
			Device.BeginInvokeOnMainThread(() =>
			{
				// Screen pixels divided by density give device-independent units: 1080 px at
				// density 3 is 360, and 360 times 0.66 is 237.6.
				SideMenuWidth = DeviceExtensions.OnDevice<double?>(DeviceDisplay.MainDisplayInfo.Width / DeviceDisplay.MainDisplayInfo.Density * 0.66);
			});
		}

		protected override void OnAppearing()
		{
			base.OnAppearing();

			((Flyout?.BindingContext as MasterPageViewModel))?.PopulateData();
		}

		protected override void OnPropertyChanged(string propertyName = null)
		{
			base.OnPropertyChanged(propertyName);

			if (propertyName == IsPresentedProperty.PropertyName)
			{
				(Flyout as CarouselMasterPage)?.OnIsPresentedSet(IsPresented);
			}
		}
	}
}
