using Common.Helpers;
using Common.Infrastructure.Extensions;
using static Common.Resources.AppResources;
using Common.Resources.AppResources.Icons;
using Common.UI.Converters;
using Common.UI.Extensions;
using Common.UI.Pages.SelectLocation;
using Common.UI.TabBar;
using RealTime.Pages.Home;
using RealTime.Resources.AppResources;
using Common.Infrastructure.Constants;
using RealTime.ViewModels.Locations;
using Xamarin.Forms;
using Constants = RealTime.Resources.AppResources.Constants;
using RealTime.Views;
using Common.Infrastructure.Mvvm;

namespace RealTime.Pages.Locations
{
	public class LocationsPage : SelectLocationPage<LocationsViewModel>
	{
		private TabBar _tabBar;

		public override void Initialize()
		{
			base.Initialize();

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
			RootGrid.Children.Add(_tabBar, 0, RootGrid.RowDefinitions.Count - 1);
		}

		public override void SetBindings()
		{
			base.SetBindings();

			_tabBar.SetBinding(TabBar.TabsSourceProperty, nameof(LocationsViewModel.NavigationTabs));
		}

		protected override bool OnBackButtonPressed()
		{
			return true;
		}
	}
}
