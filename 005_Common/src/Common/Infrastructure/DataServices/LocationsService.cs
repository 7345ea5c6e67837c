/*
 * Reads locations from the local database and turns them into selection items for a location
 * picker.
 */
namespace Common.Infrastructure.DataServices
{
	using System.Collections.Generic;
	using System.Linq;
	using Common.DB.Concreate;
	using Common.DB.Models;
	using Common.Infrastructure.DataServices.Interfaces;
	using Common.Infrastructure.Interfaces;
	using Common.ViewModels.SelectLocation;

	public class LocationsService : ILocationsService {
		protected LocationDBService LocationDbService { get; private set; }

		public LocationsService(LocationDBService locationDbService)
		{
			this.LocationDbService = locationDbService;
		}

		/// <summary>
		/// Queries the database on every read.
		/// </summary>
		public int LocationsCount => this.LocationDbService.GetLocationCount();

		public LocationDBModel GetCurrentLocation()
		{
			return this.LocationDbService.GetCurrentLocation();
		}

		public IList<SelectLocationItemViewModel> GetAllLocations(
			IDialogService dialogService,
			INavigationService navigationService)
		{
			return this.LocationDbService.GetLocations()
				.OrderByDescending(x => x.Id == 1L)
				.ThenBy(x => x.Name)
				.Select(x => new SelectLocationItemViewModel(dialogService, navigationService) { Id = x.Id, Name = x.Name }).ToList();
		}
	}
}
