/*
 * Lists locations for the user to pick from, with text search and chunked loading.
 * PopulateDataAsync fills the master list _allLocations, either from the API (when this is not the
 * first load and a SAML configuration setting exists, also saving them to the database) or from
 * the locations service. It then shows the whole list. A search produces _searchResult, and
 * LoadLocationItems shows a growing prefix of whichever list is active. Tapping an item asks the
 * location manager to select it. On failure the list is emptied or the user is logged out.
 */
using AutoMapper;
using Common.Analytics;
using Common.Api.Concreate;
using Common.Attributes;
using Common.DB.Concreate;
using Common.DB.Models;
using Common.Enums;
using Common.Infrastructure;
using Common.Infrastructure.DataServices.Interfaces;
using Common.Infrastructure.Interfaces;
using Common.Managers.Interfaces;
using Common.Models;
using Common.NavigationData;
using Common.Resources;
using Common.UI.Infrastructure.PageRestore;
using Common.UI.Infrastructure.PageRestore.Interfaces;
using Common.UI.Interfaces.Managers;
using Common.ViewModels;
using Common.ViewModels.SelectLocation;
using Core.Extensions;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;
using State = Common.UI.ViewModels.SelectLocation.SelectLocationViewModel.State;

namespace Common.UI.ViewModels.SelectLocation
{
    [SelectLocation]
    [AnalyticsPage(AnalyticsConstants.SelectLocation)]
    public class SelectLocationViewModel : BasePageViewModel, INavigateToViewModel<SelectLocationNavigationData>, IRestorable<State>
    {
        /// <summary>
        /// Number of extra items each LoadLocationItems call adds on top of those already shown.
        /// </summary>
        const int _chunkSize = 100;

        /// <summary>
        /// Count shown so far for the current source. SearchText resets it to 0, so a new filter
        /// starts again at one chunk.
        /// </summary>
        int _loadedItemsCount;
        bool _canLoadMoreItems;
        /// <summary>
        /// Set only in PopulateDataAsync's finally block. It is the fallback value of the
        /// visibility flags while their list is null.
        /// </summary>
        bool _loadingFinished;

        IList<SelectLocationItemViewModel> _allLocations = new List<SelectLocationItemViewModel>();
        /// <summary>
        /// Null means no filter is active, and LoadLocationItems then reads _allLocations.
        /// </summary>
        IList<SelectLocationItemViewModel> _searchResult;
        IList<SelectLocationItemViewModel> _locations;
        string _searchText;

        ICommand _cancelCommand;
        ICommand _tapCommand;

        CommandInvoker _searchInvoker;
        protected ILocationManager LocationManager { get; private set; }
        protected LocationApiService LocationApiService { get; private set; }
        protected LocationDBService LocationDbService { get; private set; }
        protected ICommonCompatibilityManager CommonCompatibilityManager { get; private set; }
        protected ILocationsService LocationsService { get; private set; }
        protected IPermissionsManager PermissionsManager { get; private set; }
        protected ISettingsService SettingsService { get; }
        protected IServerVersionCompatibility ServerVersionCompatibility { get; }

        public SelectLocationViewModel(INavigationService navigationService, IDialogService dialogService, ILocationManager locationManager, ILocationsService locationsService,
                                       LocationApiService locationApiService, LocationDBService locationDbService, ICommonCompatibilityManager commonCompatibilityManager,
                                       IPermissionsManager permissionsManager, ISettingsService settingsService, IServerVersionCompatibility serverVersionCompatibility)
                                       : base(navigationService, dialogService)
        {
            LocationManager = locationManager;
            LocationApiService = locationApiService;
            LocationDbService = locationDbService;
            CommonCompatibilityManager = commonCompatibilityManager;
            LocationsService = locationsService;
            PermissionsManager = permissionsManager;
            PageTitle = CommonResources.SelectLocationPageTitle;
            SettingsService = settingsService;
            ServerVersionCompatibility = serverVersionCompatibility;
        }

        public override string PageName => AnalyticsConstants.SelectLocation;

        public IList<SelectLocationItemViewModel> Locations
        {
            get => _locations;
            set
            {
                _locations = value;

                OnPropertyChanged(nameof(Locations));
                // The error and pull-to-refresh flags are derived from the shown list, so they are
                // re-raised whenever it is replaced.
                OnPropertyChanged(nameof(ErrorText));
                OnPropertyChanged(nameof(IsErrorVisible));
                OnPropertyChanged(nameof(IsPullDownToRefreshVisible));
            }
        }

        public string SearchText
        {
            get => _searchText;
            set
            {
                if (_searchText != value)
                {
                    _searchText = value;
                    _loadedItemsCount = 0;
                    OnPropertyChanged(nameof(SearchText));

                    // Clearing the text drops the filter and reloads right away. Any other text
                    // goes through SearchInvoker, which rebuilds _searchResult before reloading.
                    if (string.IsNullOrEmpty(_searchText))
                    {
                        _searchResult = null;
                        LoadLocationItems();
                    }
                    else
                    {
                        SearchInvoker.InvokeAsync();
                    }
                }
            }
        }

        /// <summary>
        /// Created once. The command keeps items whose Name contains SearchText, ignoring case, and
        /// onInvoked then shows the first chunk of that result through LoadLocationItems.
        /// </summary>
        public CommandInvoker SearchInvoker => _searchInvoker ?? (_searchInvoker = new CommandInvoker(
            new Command(() => _searchResult = _allLocations.Where(x => x.Name.Contains(SearchText, StringComparison.OrdinalIgnoreCase)).ToList()),
            500,
            onInvoking: null,
            onInvoked: LoadLocationItems));

        /// <summary>
        /// True when the shown list is empty. When it is null, `!null` is null and the value falls
        /// back to _loadingFinished.
        /// </summary>
        public bool IsErrorVisible => !Locations?.Any() ?? _loadingFinished;
        public bool IsPullDownToRefreshVisible => !_allLocations?.Any() ?? _loadingFinished;

        /// <summary>
        /// An empty master list means loading failed. Otherwise an empty shown list means the
        /// search matched nothing.
        /// </summary>
        public string ErrorText => IsPullDownToRefreshVisible ? CommonResources.ErrorLoadingLocations : CommonResources.NoResultsFound;

        /// <summary>
        /// Gives the row of the first item with IsCurrentLocation as a path with 0 as its second
        /// value. A null or -1 index yields null.
        /// </summary>
        public ScrolledIndexPathModel CurrentIndexPath => Locations?.FindIndex(item => item.IsCurrentLocation) is var index && index != null && index != -1
                                                         ? new ScrolledIndexPathModel(index.Value, 0)
                                                         : null;

        /// <summary>
        /// Clearing SearchText also clears the filter and reloads the full list through the setter.
        /// </summary>
        public ICommand CancelCommand => _cancelCommand ?? (_cancelCommand = new ThreadSafeCommand(() => SearchText = string.Empty, 300));

        public bool CanLoadMoreItems
        {
            get => _canLoadMoreItems;
            private set
            {
                _canLoadMoreItems = value;
                OnPropertyChanged(nameof(CanLoadMoreItems));
            }
        }

        public ICommand TapCommand => _tapCommand ?? (_tapCommand = new ThreadSafeCommand(OnTapCommand, 300));

        /// <summary>
        /// Runs on the main thread because it replaces the bound Locations list.
        /// </summary>
        public void LoadLocationItems()
        {
            Device.BeginInvokeOnMainThread(() =>
            {
                var source = _searchResult ?? _allLocations;
                // Takes the current count plus one chunk. With 250 items, repeated calls show 100,
                // then 200, then 250.
                var itemsToShow = source.Take(_chunkSize + _loadedItemsCount);

                Locations = new List<SelectLocationItemViewModel>(itemsToShow);

                _loadedItemsCount = itemsToShow.Count();
                // With 250 items shown out of 250, this becomes false and further paging stops.
                CanLoadMoreItems = Locations.Count < source.Count;
            });
        }

        /// <summary>
        /// Requires navigation data and copies only IsFirstLoad from it.
        /// </summary>
        public void Prepare(SelectLocationNavigationData navigationData)
        {
            if (navigationData == null)
            {
                throw new ArgumentNullException(nameof(navigationData));
            }

            IsFirstLoad = navigationData.IsFirstLoad;
        }

        /// <summary>
        /// Only IsFirstLoad is persisted, wrapped in fresh navigation data.
        /// </summary>
        public State SaveState() => new State(new SelectLocationNavigationData(IsFirstLoad));

        public void RestoreState(State state)
        {
        }

        protected override async Task PopulateDataAsync()
        {
            await base.PopulateDataAsync().ConfigureAwait(false);

            try
            {
                IsRefreshing = false;
                IsLoading = true;

                // The API path is taken only after the first load and when the SamlConfiguration
                // setting is non-empty. Otherwise locations come from LocationsService.
                if (!IsFirstLoad && !string.IsNullOrEmpty(SettingsService.GetSetting(SettingType.SamlConfiguration)))
                {
                    var result = await LocationApiService.GetAllLocations().ConfigureAwait(false);

                    if (result.Success)
                    {
                        _allLocations = result.ContentMap.Data.Select(model => 
                            new SelectLocationItemViewModel (DialogService, NavigationService)
                                {
                                    Name = model.LocationName,
                                    Id = model.LocationId
                                })
                            .ToList();

                        // Caches the fetched list in the local database, mapped through AutoMapper
                        // to LocationDBModel.
                        LocationDbService.SaveLocations(Mapper.Map<IEnumerable<LocationDBModel>>(_allLocations));
                    }
                    else
                    {
                        // A failed fetch leaves an empty master list, so ErrorText shows the
                        // loading error.
                        _allLocations?.Clear();
                    }
                }
                else
                {
                    _allLocations = LocationsService.GetAllLocations(DialogService, NavigationService);
                }

                // Shows the entire list at once rather than a chunk, so CanLoadMoreItems is forced
                // off.
                Locations = new List<SelectLocationItemViewModel>(_allLocations);
                
                CanLoadMoreItems = false;
                OnPropertyChanged(nameof(CurrentIndexPath));
            }
            finally
            {
                IsLoading = false;
                // Set after the lists are assigned and in the finally block, so a thrown load
                // still counts as finished.
                _loadingFinished = true;
            }
        }

        /// <summary>
        /// async void because it is invoked by a command. Arguments that are not location items are
        /// ignored.
        /// </summary>
        async void OnTapCommand(object arg)
        {
            if (arg is SelectLocationItemViewModel item)
            {
                try
                {
                    IsLoading = true;

                    var locationSuccessfullySelected = await LocationManager.SelectLocation(item.Id).ConfigureAwait(false);

                    if (locationSuccessfullySelected)
                    {
                        AnalyticsService.TrackEvent(new LocationEvent { LocationName = item.Name });
                    }
                    else if (ServerVersionCompatibility.IsCompatibleWithMinimal && PermissionsManager.CanApplicationLogin)
                    {
                        // Selection failed while login is still possible, so the list is emptied
                        // and the error and pull-to-refresh state are shown.
                        _allLocations.Clear();
                        Locations = new List<SelectLocationItemViewModel>(_allLocations);

                        CanLoadMoreItems = false;
                        OnPropertyChanged(nameof(CurrentIndexPath));
                    }
                    else
                    {
                        // Reached when the server is below the minimal compatible version or the
                        // application may not log in.
                        LogOut();
                    }
                }
                finally
                {
                    IsLoading = false;
                }
            }
        }

        /// <summary>
        /// Restore state carrying the page's navigation data.
        /// </summary>
        public class State : BasePageState<SelectLocationNavigationData>
        {
            public State(SelectLocationNavigationData data) : base(data)
            {
            }
        }
    }
}
