using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

using Common.Attributes;
using Common.Enums;
using Common.Extensions;
using Common.Infrastructure;
using Common.Infrastructure.DataServices.Interfaces;
using Common.Infrastructure.Extensions;
using Common.Infrastructure.Interfaces;
using Common.NavigationData;
using static Common.Resources.AppResources;
using Common.Services;
using Common.ViewModels;

using RealTime.Attributes;
using RealTime.Managers;
using RealTime.Providers.Interfaces;
using RealTime.ViewModels;
using RealTime.ViewModels.ChooseNode;
using RealTime.ViewModels.Home;
using RealTime.ViewModels.Locations;
using RealTime.ViewModels.LocationHierarchy;
using RealTime.ViewModels.TaskList;
using RealTime.ViewModels.TaskLocation;
using RealTime.ViewModels.TaskSummary;

using BasePageViewModel = Common.ViewModels.BasePageViewModel;

namespace RealTime.Providers
{
    /// <summary>
    /// An implementation of <see cref="ITabNavigationModelsProvider"/>.
    /// </summary>
    internal class TabNavigationModelsProvider : ITabNavigationModelsProvider
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="TabNavigationModelsProvider"/> class.
        /// </summary>
        /// <param name="navigationService">The navigation service.</param>
        /// <param name="metricManager">The metric manager.</param>
        /// <param name="hierarchyManager">The hierarchy manager.</param>
        /// <param name="locationsService">The locations service.</param>
        /// <param name="settingsService">The settings service.</param>
        public TabNavigationModelsProvider(
          INavigationService navigationService,
          MetricManager metricManager,
          HierarchyManager hierarchyManager,
          ILocationsService locationsService,
          ISettingsService settingsService)
        {
            NavigationService = navigationService;
            MetricManager = metricManager;
            HierarchyManager = hierarchyManager;
            LocationsService = locationsService;
            SettingsService = settingsService;
        }

        /// <summary>
        /// Gets a value indicating whether hierarchies are available.
        /// </summary>
        private static bool IsConsolidatedAvailable => HierarchyManager.IsHierarchiesAvailable;

        /// <summary>
        /// Gets a value indicating whether multiple locations are available.
        /// </summary>
        private bool IsLocationsAvailable => LocationsService.LocationsCount > 1;

        /// <summary>
        /// Gets the navigation service.
        /// </summary>
        protected INavigationService NavigationService { get; }

        /// <summary>
        /// Gets the metric manager.
        /// </summary>
        protected MetricManager MetricManager { get; }

        /// <summary>
        /// Gets the hierarchy manager.
        /// </summary>
        protected HierarchyManager HierarchyManager { get; }

        /// <summary>
        /// Gets the locations service.
        /// </summary>
        protected ILocationsService LocationsService { get; }

        /// <summary>
        /// Gets the settings service.
        /// </summary>
        protected ISettingsService SettingsService { get; }

        /// <summary>
        /// Gets the analytics service.
        /// </summary>
        protected AnalyticsService AnalyticsService { get; } = AnalyticsService.Instance;

        /// <inheritdoc />
        public IList<TabViewModel> GetTabs(BasePageViewModel viewModel)
        {
            var navigationTabs = new List<TabViewModel>
            {
                CreateTabSingle(viewModel),
            };
            if (IsConsolidatedAvailable)
            {
                navigationTabs.Add(CreateTabConsolidated(viewModel));
            }

            if (IsLocationsAvailable)
            {
                navigationTabs.Add(CreateTabLocations(viewModel));
            }

            navigationTabs.Add(CreateTabTasks(viewModel));

            return navigationTabs;
        }

        /// <summary>
        /// Creates the single tab.
        /// </summary>
        /// <param name="viewModel">The view model.</param>
        /// <returns>A new <see cref="TabViewModel"/> instance.</returns>
        private TabViewModel CreateTabSingle(BasePageViewModel viewModel)
        {
            return new TabViewModel()
            {
                Title = MobileResources.TabSingle,
                ImageSourceUnselected = "tab_single",
                ImageSourceSelected = "tab_single_selected",
                SelectedCommand = new ThreadSafeCommand(() => NavigateSingle(viewModel)),
                IsSelected = CheckSingleSelected(viewModel),
            };
        }

        /// <summary>
        /// Creates the consolidated tab.
        /// </summary>
        /// <param name="viewModel">The view model.</param>
        /// <returns>A new <see cref="TabViewModel"/> instance.</returns>
        private TabViewModel CreateTabConsolidated(BasePageViewModel viewModel)
        {
            return new TabViewModel()
            {
                Title = MobileResources.TabConsolidated,
                ImageSourceUnselected = "tab_consolidated",
                ImageSourceSelected = "tab_consolidated_selected",
                SelectedCommand = new ThreadSafeCommand(() => NavigateConsolidated(viewModel)),
                IsSelected = CheckConsolidatedSelected(viewModel),
            };
        }

        /// <summary>
        /// Creates the locations tab.
        /// </summary>
        /// <param name="viewModel">The view model.</param>
        /// <returns>A new <see cref="TabViewModel"/> instance.</returns>
        private TabViewModel CreateTabLocations(BasePageViewModel viewModel)
        {
            return new TabViewModel()
            {
                Title = MobileResources.TabLocations,
                ImageSourceUnselected = "tab_locations",
                ImageSourceSelected = "tab_locations_selected",
                SelectedCommand = new ThreadSafeCommand(NavigateLocations),
                IsSelected = CheckLocationsSelected(viewModel),
            };
        }

        /// <summary>
        /// Creates the tasks tab.
        /// </summary>
        /// <param name="viewModel">The view model.</param>
        /// <returns>A new <see cref="TabViewModel"/> instance.</returns>
        private TabViewModel CreateTabTasks(BasePageViewModel viewModel)
        {
            return new TabViewModel()
            {
                Title = MobileResources.TabTasks,
                ImageSourceUnselected = "tab_tasks",
                ImageSourceSelected = "tab_tasks_selected",
                SelectedCommand = new ThreadSafeCommand(NavigateTasks),
                IsSelected = CheckTasksSelected(viewModel),
            };
        }

        /// <summary>
        /// Checks the single is selected.
        /// </summary>
        /// <param name="viewModel">The view model.</param>
        /// <returns><see langword="true"/> if single is selected, else <see langword="false"/>.</returns>
        private static bool CheckSingleSelected(BasePageViewModel viewModel)
        {
            return viewModel is BaseHomeViewModel baseHomeViewModel && baseHomeViewModel.IsConsolidationMode == false;
        }

        /// <summary>
        /// Checks the consolidated is selected.
        /// </summary>
        /// <param name="viewModel">The view model.</param>
        /// <returns><see langword="true"/> if consolidated is selected, else <see langword="false"/>.</returns>
        private static bool CheckConsolidatedSelected(BasePageViewModel viewModel)
        {
            return viewModel is BaseHomeViewModel baseHomeViewModel && baseHomeViewModel.IsConsolidationMode;
        }

        /// <summary>
        /// Checks the locations is selected.
        /// </summary>
        /// <param name="viewModel">The view model.</param>
        /// <returns><see langword="true"/> if locations is selected, else <see langword="false"/>.</returns>
        private static bool CheckLocationsSelected(BasePageViewModel viewModel)
        {
            return viewModel is LocationsViewModel;
        }

        /// <summary>
        /// Checks the tasks is selected.
        /// </summary>
        /// <param name="viewModel">The view model.</param>
        /// <returns><see langword="true"/> if tasks is selected, else <see langword="false"/>.</returns>
        private static bool CheckTasksSelected(BasePageViewModel viewModel)
        {
            return viewModel is TaskSummaryViewModel
                || viewModel is TaskListViewModel
                || viewModel is TaskLocationWithMenuViewModel;
        }

        /// <summary>
        /// Navigates to the single page.
        /// </summary>
        /// <param name="viewModel">The view model.</param>
        private async void NavigateSingle(BasePageViewModel viewModel)
        {
            if (viewModel is BaseHomeViewModel baseHomeViewModel)
            {
                baseHomeViewModel.SingleModeCommand?.Execute(null);
            }
            else
            {
                MetricManager.SwitchConsolidatedMode(false);
                await NavigationService.PushByAttributeAsync<HomeAttribute>().ConfigureAwait(false);
            }
        }

        /// <summary>
        /// Navigates to the consolidated page.
        /// </summary>
        /// <param name="viewModel">The view model.</param>
        private async void NavigateConsolidated(BasePageViewModel viewModel)
        {
            if (viewModel is BaseHomeViewModel baseHomeViewModel)
            {
                baseHomeViewModel.ConsolidationModeCommand?.Execute(null);
            }
            else
            {
                viewModel.IsLoading = true;
                long nodeId = SettingsService.GetJsonSetting<long>(SettingType.LastSelectedNode);

                if (nodeId > 0)
                {
                    var nodes = await HierarchyManager.GetAvailableNodes(!AppSettings.Instance.IsAllNodesDownloaded).ConfigureAwait(false);
                    var node = nodes.SingleOrDefault(n => n.LocationId == nodeId && n.IsLocation == false);

                    if (node != null)
                    {
                        AppSettings.Instance.SelectedNode = new KeyValuePair<long, string>(nodeId, node.Name);
                        MetricManager.SwitchConsolidatedMode(true);

                        await DeviceExtensions.BeginInvokeOnMainThreadAsync(
                            async () => await NavigationService.PushByAttributeAsync<HomeAttribute>().ConfigureAwait(false)).ConfigureAwait(false);

                        AnalyticsService.TrackScreen("Consolidated");

                        return;
                    }
                }

                await NavigationService.PushAsync<ChooseNodeViewModel, ChooseNodeViewModel.NavigationData>(
                    new ChooseNodeViewModel.NavigationData(0)).ConfigureAwait(false);

                viewModel.IsLoading = false;
            }
        }

        /// <summary>
        /// Navigates to the locations page.
        /// </summary>
        private async void NavigateLocations()
        {
            await NavigationService.PushAsync<LocationsViewModel, SelectLocationNavigationData>(
                new SelectLocationNavigationData(false)).ConfigureAwait(false);
        }

        /// <summary>
        /// Navigates to the tasks page.
        /// </summary>
        private async void NavigateTasks()
        {
            await NavigationService.PushByAttributeAsync<TasksAttribute>().ConfigureAwait(false);
        }
    }
}
