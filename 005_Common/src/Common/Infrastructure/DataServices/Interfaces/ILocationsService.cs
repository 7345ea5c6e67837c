using System.Collections.Generic;
using Common.DB.Models;
using Common.Infrastructure.Interfaces;
using Common.ViewModels.SelectLocation;

namespace Common.Infrastructure.DataServices.Interfaces
{
    public interface ILocationsService
    {
        LocationDBModel GetCurrentLocation();

        /// <summary>
        /// Returns all locations for current user from DB or remotely.
        /// </summary>
        /// <param name="dialogService">Must be specified in case of synching locations with remote source.</param>
        /// <param name="navigationService"> Must be specified in case of synching locations with remote source.</param>
        /// <returns>
        /// <see cref="IList{T}"/> of <see cref="SelectLocationItemViewModel"/>
        /// </returns>
        IList<SelectLocationItemViewModel> GetAllLocations(IDialogService dialogService, INavigationService navigationService);

        /// <summary>
        /// Locations count available for the current user.
        /// </summary>
        int LocationsCount { get; }
    }
}
