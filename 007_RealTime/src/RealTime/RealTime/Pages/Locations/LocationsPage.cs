/*
 * Adds a tab bar below the inherited location-selection layout, fills its tabs from the view
 * model's NavigationTabs, and keeps the back button from leaving the page.
 */
using Common.Helpers;
using Common.Infrastructure.Extensions;
using static Common.Resources.AppResources;
using Common.UI.Converters;
using Common.UI.Extensions;
using Common.UI.Pages.SelectLocation;
using RealTime.Pages.Home;
using static RealTime.Resources.AppResources;
using RealTime.ViewModels.Locations;
using Xamarin.Forms;
using AppResources = Common.Resources.AppResources;
using Constants = RealTime.Resources.AppResources.Constants;
using RealTime.Views;

namespace RealTime.Pages.Locations
{
	public class LocationsPage : SelectLocationPage<LocationsViewModel>
	{
		private TabBar _tabBar;

		public override void Initialize()
		{
			base.Initialize();

			// BuildLayout and SetBindings both use _tabBar, so they must run after Initialize or
			// they meet a null.
			_tabBar = new TabBar
			{
				BackgroundColor = AppResources.Colors.Navi600,
				LabelStyle = RealTime.Resources.AppResources.Styles.Labels.InactiveSmallBold,
				LabelStyleSelected = RealTime.Resources.AppResources.Styles.Labels.PrimarySmallBold
			};
		}

		public override void BuildLayout()
		{
			base.BuildLayout();

			RootGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
			// Count - 1 is the index of the row just added, so the tab bar goes into the new
			// bottom row. With two existing rows, it lands in row 2.
			RootGrid.Children.Add(_tabBar, 0, RootGrid.RowDefinitions.Count - 1);
		}

		public override void SetBindings()
		{
			base.SetBindings();

			_tabBar.SetBinding(TabBar.TabsSourceProperty, nameof(LocationsViewModel.NavigationTabs));
		}

		protected override bool OnBackButtonPressed()
		{
			// Returning true marks the back press as handled, so the page stays open.
			return true;
		}
	}
}
