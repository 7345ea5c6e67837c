/*
 * Lets the user pick a node in a hierarchy of nodes and physical locations, then open the
 * consolidated home view for it. Prepare sets the starting NodeId. PopulateDataAsync loads the
 * full node list once and caches it in _allNodes. From that list it builds the chain from the root
 * down to NodeId, the direct sub-nodes, and every location beneath NodeId. SelectNodeCommand
 * changes NodeId and asks for a refresh. CalculateCommand saves the choice, switches MetricManager
 * into consolidated mode and navigates home.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Common.Analytics;
using Common.Enums;
using Common.Infrastructure;
using Common.Infrastructure.DataServices.Interfaces;
using Common.Infrastructure.Interfaces;
using RealTime.Infrastructure;
using RealTime.Managers;
using RealTime.ViewModels.Home;
using RealTime.ViewModels.LocationHierarchy;
using System;
using Common.Attributes;

namespace RealTime.ViewModels.ChooseNode
{
    [AnalyticsPage("Hierarchy")]
    public class ChooseNodeViewModel : BasePageViewModel, INavigateToViewModel<ChooseNodeViewModel.NavigationData>
    {
        private ICommand _calculateCommand;
        private ICommand _selectNodeCommand;
        private ICommand _expandLocationListCommand;
        private ICommand _collapseLocationListCommand;

        protected ISettingsService SettingsService { get; }
        protected MetricManager MetricManager { get; }
        protected HierarchyManager HierarchyManager { get; }

        private IEnumerable<ChooseNodeItemViewModel> _allNodes;
        private IEnumerable<ChooseNodeItemViewModel> _locations;

        /// <summary>
        /// Stays -1 until the first population, so the location list stays hidden until a chain has
        /// been built.
        /// </summary>
        private int _currentLevel = -1;
        private bool _isLocationListCollapsed = true;

        public ChooseNodeViewModel(
            INavigationService navigationService,
            IDialogService dialogService,
            ISettingsService settingsService,
            MetricManager metricManager,
            HierarchyManager hierarchyManager)
                : base(navigationService, dialogService)
        {
            SettingsService = settingsService;
            MetricManager = metricManager;
            HierarchyManager = hierarchyManager;

            PageTitle = MobileResources.ChooseNodePageTitle;
            IsCancelOnBackButton = true;
        }

        public override string PageName => "Hierarchy";

        public long NodeId { get; set; }
        public IList<ChooseNodeItemViewModel> Nodes { get; set; }
        public IList<ChooseNodeItemViewModel> SubNodes { get; set; }
        /// <summary>
        /// The setter also raises notifications for the two properties bound alongside the level,
        /// so the view re-reads them together.
        /// </summary>
        public int CurrentLevel
        {
            get => _currentLevel;
            set
            {
                _currentLevel = value;
                OnPropertyChanged(nameof(CurrentLevel));
                OnPropertyChanged(nameof(IsLocationListVisible));
                OnPropertyChanged(nameof(IsLocationListCollapsed));
            }
        }
        public IEnumerable<ChooseNodeItemViewModel> Locations
        {
            // When collapsed, at most the first five locations are exposed. With 12 locations you
            // get 5; with 3 you get all 3. When expanded, the whole sequence is returned.
            get => _isLocationListCollapsed
                ? _locations?.Take(Math.Min(5, _locations.Count()))
                : _locations;
            set
            {
                _locations = value;
                OnPropertyChanged(nameof(Locations));
                OnPropertyChanged(nameof(LocationsText));
            }
        }
        public string LocationsText => _locations == null
            ? string.Empty
            : string.Format(CultureInfo.InvariantCulture, MobileResources.LocationCountLabel, _locations.Count());

        public bool IsLocationListCollapsed
        {
            // Reports collapsed only when there are more than five locations. With 4 locations it
            // returns false even if the stored flag is true, since there is nothing hidden to
            // expand.
            get => _locations != null
                ? _locations.Count() > 5 && _isLocationListCollapsed
                : _isLocationListCollapsed;
            set
            {
                _isLocationListCollapsed = value;
                OnPropertyChanged(nameof(Locations));
                OnPropertyChanged(nameof(IsLocationListCollapsed));
            }
        }
        /// <summary>
        /// True only when the chain has at least two nodes, so the list is not shown at the root
        /// level.
        /// </summary>
        public bool IsLocationListVisible => CurrentLevel > 1;

        public ICommand CalculateCommand => _calculateCommand ?? (_calculateCommand = new ThreadSafeCommand(() =>
        {
            // Looks up the selected node among non-location entries, so a location that shares the
            // same id is ignored. SingleOrDefault throws if two nodes match.
            var selectedNode = _allNodes.SingleOrDefault(node => node.LocationId == NodeId && !node.IsLocation);
            AppSettings.Instance.SelectedNode = new KeyValuePair<long, string>(NodeId, selectedNode.Name);
            MetricManager.SwitchConsolidatedMode(true);
            SettingsService.SetJsonSetting(SettingType.LastSelectedNode, NodeId);
            AnalyticsService.TrackScreen("Consolidated");
            // Navigation runs on the UI thread: it pops back to the home page, then pushes the
            // page marked with HomeAttribute.
            Xamarin.Forms.Device.BeginInvokeOnMainThread(async () =>
            {
                await NavigationService.PopUntilAsync<HomeMasterDetailViewModel>(true).ConfigureAwait(true);
                await NavigationService.PushByAttributeAsync<HomeAttribute>().ConfigureAwait(false);
            });
        }, 500));

        public ICommand SelectNodeCommand => _selectNodeCommand ?? (_selectNodeCommand = new ThreadSafeCommand(parameter =>
        {
            var viewModel = parameter as ChooseNodeItemViewModel;
            // A parameter that is not a ChooseNodeItemViewModel, including null, sets NodeId to 0.
            NodeId = viewModel?.LocationId ?? 0;
            // Triggers the base refresh command, if one is set, so the page is rebuilt for the new
            // NodeId.
            RefreshCommand?.Execute(null);
        }));

        public ICommand ExpandLocationListCommand => _expandLocationListCommand ?? (_expandLocationListCommand = new ThreadSafeCommand(parameter =>
        {
            IsLocationListCollapsed = false;
        }));

        public ICommand CollapseLocationListCommand => _collapseLocationListCommand ?? (_collapseLocationListCommand = new ThreadSafeCommand(parameter =>
        {
            IsLocationListCollapsed = true;
        }));

        public void Prepare(NavigationData navigationData)
        {
            if (navigationData != null)
            {
                NodeId = navigationData.NodeId;
            }
        }

        protected override async Task PopulateDataAsync()
        {
            // The list is fetched only once per view model and then reused on every refresh. After
            // a successful fetch the global flag becomes true, and later view models pass false to
            // GetAvailableNodes.
            _allNodes = _allNodes ?? await HierarchyManager.GetAvailableNodes(!AppSettings.Instance.IsAllNodesDownloaded).ConfigureAwait(false);
            AppSettings.Instance.IsAllNodesDownloaded = _allNodes != null;
            if (_allNodes == null)
            {
                return;
            }
            var nodeLevel = 0;
            var nodes = new List<ChooseNodeItemViewModel>();
            // Walks up through ParentId and inserts each node at the front. Example: NodeId 30
            // with parent 20, whose parent is 10, which has no matching parent, gives nodes [10,
            // 20, 30] and nodeLevel 3.
            var currentNode = _allNodes.SingleOrDefault(node => node.LocationId == NodeId && !node.IsLocation);
            while (currentNode != null)
            {
                nodes.Insert(0, currentNode);
                nodeLevel++;
                currentNode = _allNodes.SingleOrDefault(node => node.LocationId == currentNode.ParentId && !node.IsLocation);
            }
            SubNodes = _allNodes.Where(node => node.ParentId == NodeId && !node.IsLocation).ToList();
            if (SubNodes.Any())
            {
                // When sub-nodes exist, an empty item is appended after the chain.
                nodes.Add(new ChooseNodeItemViewModel(NavigationService, DialogService));
            }
            Nodes = nodes;
            // Collects every location under NodeId at any depth, sorted by name.
            Locations = GetAllPhysicalNodes(NodeId).OrderBy(x => x.Name);
            // Set last, so its notifications fire after Nodes and Locations already hold the new
            // data.
            CurrentLevel = nodeLevel;
        }

        /// <summary>
        /// Depth-first search. It adds the locations directly under locationId, then recurses into
        /// each non-location child and appends that child's locations.
        /// </summary>
        private IEnumerable<ChooseNodeItemViewModel> GetAllPhysicalNodes(long? locationId)
        {
            var result = new List<ChooseNodeItemViewModel>(_allNodes.Where(x => x.ParentId == locationId && x.IsLocation));
            var children = _allNodes.Where(x => x.ParentId == locationId && !x.IsLocation);
            foreach (var item in children)
            {
                result.AddRange(GetAllPhysicalNodes(item.LocationId));
            }

            return result;
        }

        /// <summary>
        /// Carries the starting node id that Prepare copies into NodeId; a null instance leaves
        /// NodeId unchanged.
        /// </summary>
        public class NavigationData
        {
            public NavigationData(long nodeId)
            {
                NodeId = nodeId;
            }

            public long NodeId { get; set; }
        }
    }
}
