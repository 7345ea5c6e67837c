/*
 * Drives a paged release-notes screen whose Prev and Next commands move Position through the
 * ReleaseNotes list built from the provider. Pressing Next on the last page calls Save instead,
 * which may record the app version and then either goes back or opens the home page with the stack
 * below it removed. The page-restore hooks keep Position in _initialPosition, and PopulateData
 * reapplies it once the list exists.
 */
using Common.Analytics;
using Common.Api.Abstract;
using Common.Attributes;
using Common.Infrastructure;
using Common.Infrastructure.DataServices.Interfaces;
using Common.Infrastructure.Interfaces;
using Common.UI.Infrastructure.PageRestore;
using Common.UI.Infrastructure.PageRestore.Interfaces;
using Common.UI.Interfaces;
using Common.ViewModels;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using Xamarin.Forms;

namespace Common.UI.ViewModels.ReleaseNotes
{
    [AnalyticsPage("ReleaseNotes")]
	[ReleaseNotesAttribute]
	public class ReleaseNotesViewModel: BasePageViewModel, IRestorable<ReleaseNotesViewModel.State>
	{
		private IList<ReleaseNotesItemViewModel> _releaseNotes;
		private ICommand _prevCommand;
		private ICommand _nextCommand;
		private int _position;
		/// <summary>
		/// Page to return to after PopulateData rebuilds the list; written by both SaveState and
		/// RestoreState.
		/// </summary>
		private int _initialPosition;
        protected IAppVersionService AppVersionService { get; private set; }
        protected IReleaseNotesProvider ReleaseNotesProvider { get; private set; }
        private bool _navigationButtonsEnabled = true;

		public ReleaseNotesViewModel(INavigationService navigationService,
                                     IDialogService dialogService,
                                     IAppVersionService appVersionService,
                                     IReleaseNotesProvider releaseNotesProvider)
            : base(navigationService, dialogService)
        {
            AppVersionService = appVersionService;
            ReleaseNotesProvider = releaseNotesProvider;
            PopulateOptions.PopulateOnResume = false;
			PageTitle = CommonResources.ReleaseNotesPageTitle;
        }

		public override string PageName
		{
			get => "ReleaseNotes";
		}

		public IList<ReleaseNotesItemViewModel> ReleaseNotes 
		{ 
			get => _releaseNotes; 
			set
			{
				// PageCount and both button visibilities are computed from the list, so they are
				// re-announced only when the list reference actually changes.
				if (SetProperty(ref _releaseNotes, value))
				{
					OnPropertyChanged(nameof(PageCount));
					OnPropertyChanged(nameof(IsPrevButtonVisible));
					OnPropertyChanged(nameof(IsNextButtonVisible));
				}
			} 
		}

		public int PageCount => ReleaseNotes?.Count ?? 0;

		public int Position
		{ 
			get => _position; 
			set
			{
				if(SetProperty(ref _position, value))
				{
					OnPropertyChanged(nameof(IsPrevButtonVisible));
					OnPropertyChanged(nameof(IsNextButtonVisible));
				}
			}
		}

		public bool IsPrevButtonVisible => Position > 0;

		/// <summary>
		/// With 3 notes the valid positions are 0 to 2, so Next shows at 0 and 1 only; a null or
		/// empty list gives -1, and Next never shows.
		/// </summary>
		public bool IsNextButtonVisible => Position < (ReleaseNotes?.Count ?? 0) - 1;

        /// <summary>
        /// Set from outside; while true, both commands ignore taps.
        /// </summary>
        public bool IsUserInteractionRunning { get; set; }

        public bool NavigationButtonsEnabled
        {
            get => _navigationButtonsEnabled;
            set => SetProperty(ref _navigationButtonsEnabled, value);
        }

        /// <summary>
        /// Each command is created on first access and reused afterwards.
        /// </summary>
        public ICommand PrevCommand => _prevCommand ?? (_prevCommand = new ThreadSafeCommand(
            () =>
        {
            if (IsPrevButtonVisible && !IsUserInteractionRunning)
            {
                Position--;
            }
        }, 500, false));

        public ICommand NextCommand => _nextCommand ?? (_nextCommand = new ThreadSafeCommand(
            () =>
        {
            if (!IsUserInteractionRunning)
            {
                // On the last page Next finishes the flow through Save rather than moving.
                if (IsNextButtonVisible)
                {
                    Position++;
                }
                else
                {
                    Save(this);
                }
            }
        }, 500, false));

        public override System.Threading.Tasks.Task Save(object arg)
        {
            // Buttons are turned off before navigating away so the page cannot be paged further
            // during the transition.
            NavigationButtonsEnabled = false;

            // The current version is recorded only when the device reports IsActualOsVersion as
            // true.
            if (DependencyService.Get<IDeviceInfo>().IsActualOsVersion)
            {
                AppVersionService.UpdateCurrentVersion();
            }

			// Back is used when the stack is deeper than two pages or there is no session;
			// otherwise Home is pushed first and only then is the rest of the stack removed.
			if (NavigationService.NavigationStackCount > 2 || string.IsNullOrEmpty(ApiService.SessionId))
			{
				Back();
			}
			else
			{
                //Завернуто в Device.BeginInvokeOnMainThread, так как нужно вызывать метод на UI'вом потоке.
                //В ином случае ест вероятность нативного crash'a.
				Device.BeginInvokeOnMainThread(async () => {
					await NavigationService.PushByAttributeAsync<HomeAttribute>();
					NavigationService.RemoveAll(false);
				});
			}
			return base.Save(arg);
        }

		protected override void PopulateData()
		{
			base.PopulateData();
			// Each provider tuple maps by position: Item1 to Title, Item2 to Description, Item3 to
			// Warning, Item4 to Image.
			var releaseNotes = ReleaseNotesProvider.GetReleaseNotes();
			ReleaseNotes = releaseNotes.Select(x => new ReleaseNotesItemViewModel
			{
				Title = x.Item1,
				Description = x.Item2,
				Warning = x.Item3,
				Image = x.Item4
			}).ToList();

			// Zero is skipped because it is already the default page; the assignment is queued on
			// the main thread after the list is set.
			if (_initialPosition > 0)
			{
                Device.BeginInvokeOnMainThread(() => Position = _initialPosition);
			}
		}

		public State SaveState()
		{
			// Keeping the value here as well lets a later PopulateData return to the same page.
			_initialPosition = Position;
			return new State
			{
				Position = Position
			};
		}

		public void RestoreState(State state)
		{
			// A null state falls back to the first page.
			_initialPosition = state?.Position ?? 0;
		}

		public class State : BasePageState
		{
			public int Position { get; set; }
		}
	}
}
