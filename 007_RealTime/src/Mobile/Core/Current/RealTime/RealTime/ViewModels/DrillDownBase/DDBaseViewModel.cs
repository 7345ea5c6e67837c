/*
 * Base for the drill-down pages. It keeps the metric id received at navigation, a header view
 * model and one StatisticsItems collection for the table. Derived pages must create
 * HeaderViewModel in their constructors, because SaveState and RestoreState read and write its
 * sort column and direction. NavigateToDD2Page passes the metric id on to the second drill-down
 * page.
 */
using System.Linq;
using System.Threading.Tasks;
using Common.Infrastructure;
using Common.Infrastructure.Interfaces;
using Common.UI.CustomControls;
using Common.UI.Infrastructure.PageRestore;
using Common.UI.Infrastructure.PageRestore.Interfaces;
using Common.ViewModels;
using RealTime.ViewModels.DrillDown2;
using RealTime.Managers;
using Xamarin.Forms;

namespace RealTime.ViewModels.DrillDownBase
{
    public class DDBaseViewModel : BasePageViewModel, INavigateToViewModel<DDBaseViewModel.NavigationData>, IRestorable<DDBaseViewModel.State>
    {
        private SortableCollection<DDBaseItemViewModel> _statisticsItems = new SortableCollection<DDBaseItemViewModel>();

        protected MetricManager MetricManager { get; }

        public DDBaseViewModel(INavigationService navigationService,
            IDialogService dialogService,
            MetricManager metricManager)
            : base(navigationService, dialogService)
        {
            MetricManager = metricManager;
        }

        public string CurrentLocationName => AppSettings.Instance.CurrentLocation.Value;

        public DDBaseHeaderViewModel HeaderViewModel { get; protected set; }

        public SortableCollection<DDBaseItemViewModel> StatisticsItems
        {
            get => _statisticsItems;
            // Keeps the stored collection instance and replaces its contents, or clears it when
            // the new value is null or empty. The work is posted to the main thread, so the
            // contents have not changed yet when the setter returns.
            set => Device.BeginInvokeOnMainThread(() =>
            {
                if (value?.Any() == true)
                    _statisticsItems?.ReplaceRange(value);
                else
                    _statisticsItems?.Clear();
                OnPropertyChanged(nameof(StatisticsItems));
            });
        }

        public virtual int MetricId { get; set; }
        public virtual Color MetricColor { get; set; }

        public override void Back()
        {
            // Downloads for the current user are stopped before the page is left.
            DownloadManager.TerminateDownloads(AppSettings.Instance.CurrentUser.Key);
            base.Back();
        }

        public async Task NavigateToDD2Page()
        {
            await NavigationService.PushAsync<DD2ViewModel, NavigationData>(new NavigationData(MetricId)).ConfigureAwait(false);
        }

        /// <summary>
        /// A null navigationData leaves MetricId unchanged.
        /// </summary>
        public void Prepare(NavigationData navigationData)
        {
            if (navigationData != null)
            {
                MetricId = navigationData.MetricId;
            }
        }

        public State SaveState()
        {
            return new State(new NavigationData(MetricId))
            {
                SortingIndex = HeaderViewModel.SortingIndex,
                Descending = HeaderViewModel.Descending
            };
        }

        /// <summary>
        /// Writes back the two header values saved by SaveState; a null state leaves the header's
        /// current values.
        /// </summary>
        public void RestoreState(State state)
        {
            if (state != null)
            {
                HeaderViewModel.SortingIndex = state.SortingIndex;
                HeaderViewModel.Descending = state.Descending;
            }
        }

        public class NavigationData
        {
            public NavigationData(int metricId)
            {
                MetricId = metricId;
            }

            public int MetricId { get; set; }
        }

        public class State : BasePageState<NavigationData>
        {
            public State(NavigationData data) : base(data)
            {
            }

            public int SortingIndex { get; set; }
            public bool Descending { get; set; }
        }
    }
}
