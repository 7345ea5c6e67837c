/*
 * Lets the user choose which metrics appear on the home screen and pick their colors. PopulateData
 * builds one item per metric of the current user, sorted by name, and merges in any unsaved
 * choices restored from page state; SearchText filters the list by name. Save hides unchecked
 * changed items and shows checked ones, placing new ones from AddPosition onward. It then flags
 * the home screen to jump to its last page. SaveState and RestoreState carry unsaved choices and
 * the search text across page restoration, and PopulateData applies them once.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

using Common.Analytics;
using Common.Attributes;
using Common.Infrastructure;
using Common.Infrastructure.Converters;
using Common.Infrastructure.Interfaces;
using Common.UI.Infrastructure.PageRestore.Interfaces;
using Common.ViewModels;

using Core.Extensions;

using Newtonsoft.Json;

using RealTime.Analytics;
using RealTime.DB.Models;
using RealTime.Infrastructure.Extensions;
using RealTime.Managers;

using Xamarin.Forms;

namespace RealTime.ViewModels.EditMetrics
{
    [AnalyticsPage(nameof(EditMetrics))]
    public class EditMetricsViewModel : BasePageViewModel, INavigateToViewModel<EditMetricsViewModel.NavigationData>, IRestorable<EditMetricsViewModel.State>
    {
        /// <summary>
        /// Carries the order position from which newly shown metrics are placed.
        /// </summary>
        public class NavigationData
        {
            public NavigationData(int addPosition)
            {
                AddPosition = addPosition;
            }

            public int AddPosition { get; set; }
        }

        public EditMetricsViewModel(INavigationService navigationService, IDialogService dialogService, MetricManager metricManager) : base(navigationService, dialogService)
        {
            MetricManager = metricManager;
            PageTitle = MobileResources.EditMetricsPageTitle;
            IsCancelOnBackButton = true;
            // The list is built once; resuming or returning to the page does not rebuild it, so
            // in-progress choices are kept.
            PopulateOptions.PopulateOnResume = false;
            PopulateOptions.PopulateOnBack = false;
        }
		
        /// <summary>
        /// A list that has not been built yet counts as not empty, so the empty-search state stays
        /// hidden until items exist.
        /// </summary>
        public bool IsListNotEmpty => EditMetricsItemsViewModels?.Any() ?? true;

        public bool IsSearchEmpty => !IsListNotEmpty;

        public bool IsTotalsVisible => IsListNotEmpty;

        private string _searchText;
        public string SearchText
        {
            get { return _searchText; }

            set
            {
                // Only a real change re-evaluates the filtered list and the empty-state flags.
                if (SetProperty(ref _searchText, value))
                {
                    OnPropertyChanged(nameof(EditMetricsItemsViewModels));
                    OnPropertyChanged(nameof(IsListNotEmpty));
                    OnPropertyChanged(nameof(IsSearchEmpty));
                }
            }
        }


        private IEnumerable<EditMetricItemViewModel> _items;
        /// <summary>
        /// Unsaved item state from RestoreState: the metric id, the checked flag, the color as JSON
        /// and the changed flag. PopulateData consumes and clears it.
        /// </summary>
        private IEnumerable<(int Id, bool HasChecked, string Color, bool HasChanged)> _dirtyMetrics;

        public int AddPosition { get; set; }

        public IEnumerable<EditMetricItemViewModel> Items
        {
            get { return _items; }
            set
            {
                _items = value;
                OnPropertyChanged(nameof(EditMetricsItemsViewModels));
                OnPropertyChanged(nameof(IsListNotEmpty));
                OnPropertyChanged(nameof(IsTotalsVisible));
            }
        }
		
        /// <summary>
        /// An empty search shows all items; otherwise it shows the items whose names contain the
        /// text, ignoring case.
        /// </summary>
        public IEnumerable<EditMetricItemViewModel> EditMetricsItemsViewModels => string.IsNullOrEmpty(SearchText) ? Items : Items?.Where(item => item.Name.Contains(SearchText, StringComparison.OrdinalIgnoreCase));

        /// <summary>
        /// The Done button is enabled once any item reports a change.
        /// </summary>
        public bool IsDoneButtonEnabled => Items?.Any(x => x.HasChanged) ?? false;

        protected override void PopulateData()
        {
            var colorFormat = new ColorJsonCreationConverter();

            Items = MetricManager.GetAllMetricsForCurrentUser().Select(m =>
            {
                var metricType = MetricManager.GetMetricType(m.Id);
                var defaultColor = metricType.GetDefaultColor();

                // This is a nullable tuple, because the stored list itself may be null; an Id
                // above zero marks a real match.
                var restored = _dirtyMetrics?.FirstOrDefault(x => x.Id == m.Id);
                var visible = m.Visible;
                // A restored unchecked choice overrides the stored visibility. Example: a visible
                // metric restored with HasChecked false ends up unchecked, while one restored with
                // true stays checked.
                if (restored is {} item && item.Id > 0)
                {
                    visible = m.Visible && item.HasChecked;
                }

                return new EditMetricItemViewModel(NavigationService, DialogService)
                       {
                           Id = m.Id,
                           Name = metricType.GetName(),
                           DefaultColor = defaultColor,
                           Color = restored is { Id: > 0 } ? JsonConvert.DeserializeObject<Color>(restored.Value.Color, colorFormat) : m.GetColorValue(),
                           HasChecked = ((restored is { Id: > 0 } && restored.Value.HasChecked) || visible),
                           HasChanged = restored?.HasChanged ?? false,
                           IsSavedItem = m.Visible,
                           SequenceNumber = m.SequenceNumber,
                           OnCheckChangedAction = OnCheckedChanged,
                       };
            })
                                    .OrderBy(x => x.Name)
                                    .ToList();

            // Restored state is applied only once; later populates use the stored values alone.
            _dirtyMetrics = null;
            OnPropertyChanged(nameof(IsDoneButtonEnabled));
            OnPropertyChanged(nameof(IsSearchEmpty));
        }

        public override Task Save(object arg)
        {
            // Each changed, unchecked item is hidden and lowers AddPosition by one.
            Items?
               .Where(item => item.HasChanged && !item.HasChecked)
               .ForEach(item =>
                        {
                            MetricManager.HideMetric(item.Id);
                            AddPosition--;
                        });

            Items?
               .Where(item => item.HasChecked)
               .ForEach(item =>
                        {
                            // Saved items keep their SequenceNumber, while new ones take
                            // AddPosition, which then advances. Example: AddPosition 5 with one
                            // hide becomes 4, and two new metrics get 4 and 5. An added event is
                            // tracked for every checked item.
                            MetricManager.ShowMetric(item.Id, (item.IsSavedItem) ? item.SequenceNumber : AddPosition, item.Color);

                            if (!item.IsSavedItem)
                            {
                                AddPosition++;
                            }
							
                            AnalyticsService.TrackEvent(new MetricAddedEvent(item.Name));
                        });

            // The home carousel's page rebuild reads this flag and then selects the last page.
            AppSettings.Instance.IsMoveToLastPage = true;
            Back(true);

            return base.Save(arg);
        }

        private void OnCheckedChanged()
        {
            OnPropertyChanged(nameof(IsDoneButtonEnabled));
        }

        protected MetricManager MetricManager { get; }

        public override string PageName => nameof(EditMetrics);

        public void Prepare(NavigationData navigationData)
        {
            if (navigationData != null)
            {
                AddPosition = navigationData.AddPosition;
            }
        }

        public State SaveState()
        {
            // Only items that changed or differ from their default color are stored, with the
            // color serialized to JSON.
            var state = new State(new NavigationData(AddPosition)) { DirtyMetrics = new List<(int Id, bool HasChecked, string Color, bool HasChanged)>() };

            Items?.Where(x => x.HasChanged || x.Color != x.DefaultColor)
                 .ForEach(item =>
                          {
                              state.DirtyMetrics.Add((item.Id, item.HasChecked, JsonConvert.SerializeObject(item.Color), item.HasChanged));
                          });
            
            state.SearchText = SearchText;

            return state;
        }

        public void RestoreState(State state)
        {
            if (state != null)
            {
                _dirtyMetrics = state.DirtyMetrics;

                // An empty saved search leaves the current text alone.
                if (!string.IsNullOrEmpty(state.SearchText))
                {
                    SearchText = state.SearchText;
                }
            }
        }

        public class State : Common.UI.Infrastructure.PageRestore.BasePageState<NavigationData>
        {
            public State(NavigationData data) : base(data)
            {
            }

            public string SearchText { get; set; }
            public IList<(int Id, bool HasChecked, string Color, bool HasChanged)> DirtyMetrics { get; set; }
        }
    }
}
