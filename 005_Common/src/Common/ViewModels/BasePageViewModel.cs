/*
 * Base view model for pages that drives data loading from page lifecycle events, exposes bindable
 * title, loading and bar-height state, and provides default back, refresh, save, location and
 * logout actions. OnAppearing decides from PopulateOptions, IsFirstPopulate and the resume flag
 * whether to call StartPopulateData. StartPopulateData runs the synchronous PopulateData hook,
 * then the PopulateDataAsync hook on the thread pool, and reports failures to analytics. Page
 * performance tracking spans the constructor, OnAppearing and the end of loading. Navigation and
 * dialogs come from constructor arguments; login and the performance tracker come from the app's
 * Autofac container.
 */
using System;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows.Input;
using Autofac;
using Xamarin.Forms;

using Common.Attributes;
using Common.Helpers;
using Common.Infrastructure;
using Common.Infrastructure.AppState;
using Common.Infrastructure.DataServices.Interfaces;
using Common.Infrastructure.Extensions;
using Common.Infrastructure.Interfaces;
using Common.Infrastructure.PerformanceMonitoring;
using Common.NavigationData;
using Common.Resources;
using Common.Services;

namespace Common.ViewModels
{
    public abstract class BasePageViewModel : BaseViewModel, IAnimatable
    {
        #region Properties

        /// <summary>
        /// Captured once per view model from AnalyticsService.Instance.
        /// </summary>
        protected AnalyticsService AnalyticsService { get; } = AnalyticsService.Instance;
        /// <summary>
        /// Stays true until the first StartPopulateData finishes; OnAppearing uses it to choose
        /// PopulateOnCreate over the other two options.
        /// </summary>
        protected bool IsFirstPopulate { get; set; } = true;
        /// <summary>
        /// All three default to true, so every appearance reloads; subclasses turn off single flags
        /// or call DisableAll.
        /// </summary>
        protected PopulateOptionsClass PopulateOptions { get; } = new PopulateOptionsClass
        {
            PopulateOnCreate = true,
            PopulateOnBack = true,
            PopulateOnResume = true
        };

        /// <summary>
        ///     Попалат тайтл страницы
        /// </summary>
        private string _pageTitle;

        private bool _isLoading;

        private bool _isRefreshing;

        /// <summary>
        ///     заголовоки для вьюшек
        /// </summary>
        private string _pageSubTitle;

        /// <summary>
        ///     высота навигейшен бара
        /// </summary>
        private int _navigationBarHeight;

        /// <summary>
        ///     высота подвального бара
        /// </summary>
        private int _footerBarHeight;

        /// <summary>
        ///     Проверка на AppResume
        /// </summary>
        private bool _isAppResuming;
        /// <summary>
        /// Set on the first back navigation and not cleared anywhere in this class, so later Back
        /// calls on the same instance do nothing.
        /// </summary>
        private bool _isBackPressed;

        /// <summary>
        ///     Добавил дефолтную команду для кнопки назад
        /// </summary>
        private ICommand _backCommand;

        private ICommand _refreshCommand;

        private ICommand _saveCommand;
        #endregion

        #region "Payload"

        public INavigationService NavigationService { get; private set; }

        public IDialogService DialogService { get; private set; }

        /// <summary>
        ///     Проверка для того, что бы обьязать вью модель отработать первую загрузку
        /// </summary>
        public bool IsFirstLoad { get; set; }

        protected ILoginService LoginService { get; private set; }

        #endregion

        #region "Public Methods"

        public string PageTitle
        {
            get => _pageTitle;
            set
            {
                _pageTitle = value;
                OnPropertyChanged(nameof(PageTitle));
            }
        }

        /// <summary>
        ///     заголовоки для вьюшек
        /// </summary>
        public string PageSubTitle
        {
            get => _pageSubTitle;
            set => SetProperty(ref _pageSubTitle, value);
        }

        public virtual bool IsLoading
        {
            get => _isLoading;
            set
            {
                _isLoading = value;
                OnPropertyChanged(nameof(IsLoading));
            }
        }

        public bool IsRefreshing
        {
            get => _isRefreshing;
            set
            {
                _isRefreshing = value;
                OnPropertyChanged(nameof(IsRefreshing));
            }
        }

        /// <summary>
        ///     Тайтл прогрессбара
        /// </summary>
        public virtual string ProgressBarText => CommonResources.ProgressBarText;



        public int NavigationBarHeight
        {
            get => _navigationBarHeight;
            set
            {
                _navigationBarHeight = value;
                OnPropertyChanged(nameof(NavigationBarHeight));
            }
        }

        public int FooterBarHeight
        {
            get => _footerBarHeight;
            set
            {
                _footerBarHeight = value;
                OnPropertyChanged(nameof(FooterBarHeight));
            }
        }

        /// <summary>
        ///     Добавил дефолтную команду для кнопки назад
        /// </summary>
        public virtual ICommand BackCommand => _backCommand
            ?? (_backCommand = new ThreadSafeCommand(() => Back(), 1500, false));

        /// <summary>
        /// Refresh goes through the same loading path as OnAppearing, including IsLoading and
        /// performance reporting.
        /// </summary>
        public virtual ICommand RefreshCommand => _refreshCommand
            ?? (_refreshCommand = new ThreadSafeCommand(StartPopulateData, 300, false));

        public virtual ICommand SaveCommand => _saveCommand
            ?? (_saveCommand = new ThreadSafeCommand(async arg => await Save(arg).ConfigureAwait(false), 1000, false));

        /// <summary>
        /// Only raises the flag; the reload decision is made on the next OnAppearing, which also
        /// clears it.
        /// </summary>
        public virtual void OnAppResume()
        {
            _isAppResuming = true;
        }

        public virtual void OnDisappearing()
        {

        }

        public virtual void OnAppearing()
        {
            ((BaseApp)Application.Current)
                .Container
                .Resolve<IPagePerformanceTracker>()
                .PageOpened();

            // Three cases. A first appearance (IsFirstPopulate true, resuming or not) uses
            // PopulateOnCreate. A later appearance without a resume uses PopulateOnBack. A later
            // appearance after OnAppResume uses PopulateOnResume. IsFirstPopulate is cleared only
            // by StartPopulateData, so while PopulateOnCreate is false, later appearances keep
            // consulting PopulateOnCreate.
            var runPopulateData = !_isAppResuming || IsFirstPopulate
                ? IsFirstPopulate
                    ? PopulateOptions.PopulateOnCreate
                    : PopulateOptions.PopulateOnBack
                : PopulateOptions.PopulateOnResume;

            // Cleared before loading starts, so a resume affects this one appearance only.
            _isAppResuming = false;

            if (runPopulateData)
                StartPopulateData();
        }

        public void SetFooterBarHeight(int newHeight, bool withAnimation = false)
        {
            if (withAnimation)
            {
                // Tweens from the current height to the target, e.g. 0 to 50; each step is
                // truncated to int and raises the FooterBarHeight change. Committing on this
                // relies on the IAnimatable implementation of this class.
                var animation = new Animation(
                    value => FooterBarHeight = (int)value,
                    _footerBarHeight,
                    newHeight);

                animation.Commit(this, "ChangeFooterBarHeight");
            }
            else
            {
                FooterBarHeight = newHeight;
            }
        }

        public void SetNavigationBarHeight(int newHeight, bool withAnimation = false)
        {
            if (withAnimation)
            {
                var animation = new Animation(
                    value => NavigationBarHeight = (int)value,
                    _navigationBarHeight,
                    newHeight);

                animation.Commit(this, "ChangeNavigationBarHeight");
            }
            else
            {
                NavigationBarHeight = newHeight;
            }
        }

        public virtual void Back()
        {
            if (!_isBackPressed)
            {
                _isBackPressed = true;

                // The pop is dispatched to the main thread and its task is not awaited.
                Device.BeginInvokeOnMainThread(() => NavigationService.PopAsync(true));
            }

        }

        public virtual Task Save(object arg)
        {
            return Task.CompletedTask;
        }

        /// <summary>
        /// Turns off the connection status check, opens the location picker, then removes the page
        /// just below it from the stack.
        /// </summary>
        public virtual async void SelectLocation()
        {
            BaseAppSettings.Instance.NeedToCheckConnectionStatus = false;

            await NavigationService
                .PushByAttributeAsync<SelectLocationAttribute, SelectLocationNavigationData>(
                    new SelectLocationNavigationData(false)).ConfigureAwait(false);
            await NavigationService.RemovePenultimateAsync(1).ConfigureAwait(false);

        }

        public virtual void LogOut()
        {
            // Logout runs on the thread pool without being awaited while navigation returns to the
            // root page on the main thread, so the two are not ordered against each other.
            Task.Run(() => LoginService.LogoutAsync().ConfigureAwait(false));
            Device.BeginInvokeOnMainThread(async () => await NavigationService.PopToRootAsync().ConfigureAwait(false));
        }

        /// <summary>
        /// Empty bodies satisfy IAnimatable, which SetFooterBarHeight and SetNavigationBarHeight
        /// need in order to commit animations on this object.
        /// </summary>
        public void BatchBegin()
        {
        }

        public void BatchCommit()
        {

        }

        #endregion

        #region "Protected Methods"

        protected BasePageViewModel(INavigationService navigationService, IDialogService dialogService)
        {
            // Open-page tracking starts only for view models whose type yields a non-blank page
            // name; OnAppearing and StartPopulateData report the later stages.
            if (!string.IsNullOrWhiteSpace(GetType().GetPageName()))
            {
                ((BaseApp)Application.Current)
                    .Container
                    .Resolve<IPagePerformanceTracker>()
                    .OpenPageStarted(GetType());
            }
            NavigationService = navigationService;
            DialogService = dialogService;
            LoginService = ((BaseApp)Application.Current).Container.Resolve<ILoginService>();
            // Starts from the shared constant height; SetNavigationBarHeight can change it
            // afterwards.
            NavigationBarHeight = AppResources.Constants.NavigationBarHeight;
            IsFirstLoad = true;
        }

        /// <summary>
        /// Uses the same single-use guard as Back(), but hands result back through the navigation
        /// service when popping.
        /// </summary>
        protected void Back<TResult>(TResult result)
        {
            if (!_isBackPressed)
            {
                _isBackPressed = true;

                Device.BeginInvokeOnMainThread(() => NavigationService.PopAsync(result, true));
            }

        }

        /// <summary>
        /// Runs synchronously on the caller's thread before IsLoading is set and before
        /// PopulateDataAsync starts.
        /// </summary>
        protected virtual void PopulateData()
        {
        }

        /// <summary>
        /// Invoked through Task.Run, so overrides begin on a thread pool thread rather than the
        /// main thread.
        /// </summary>
        protected virtual Task PopulateDataAsync() => Task.CompletedTask;

        /// <summary>
        ///     Точка выхода из аккоунта
        /// </summary>
        protected async Task LogOutWithPromptAsync()
        {
            // The continuation may run off the main thread; LogOut dispatches its navigation to
            // the main thread itself.
            var result = await DialogService.DisplayAlert(
                CommonResources.LogoutMenuTitle,
                CommonResources.LogoutMessage,
                CommonResources.YesButton,
                CommonResources.NoButton).ConfigureAwait(false);

            if (result)
            {
                LogOut();
            }
        }

        #endregion

        #region "Private Methods"

        /// <summary>
        ///     Старт загрузи данных
        /// </summary>
        private async void StartPopulateData()
        {
            // Declared outside try so that finally can still report; it stays null if Resolve
            // throws.
            IPagePerformanceTracker performanceTracker = default;

            try
            {
                performanceTracker = ((BaseApp)Application.Current)
                    .Container
                    .Resolve<IPagePerformanceTracker>();
                performanceTracker?.DataLoadingStarted();

                PopulateData();

                // Set only after PopulateData returns, so only the asynchronous phase shows the
                // loading state.
                IsLoading = true;
                await Task.Run(PopulateDataAsync).ConfigureAwait(false);

            }
            catch (Exception exception)
            {
                // Failures are reported to App Center crash tracking and not rethrown; in an async
                // void method an escaping exception would have no caller awaiting it.
                AnalyticsService.TrackError(exception);
            }
            finally
            {
                // Runs on success and on failure, so loading flags always clear and the
                // first-populate phase ends even after an error.
                IsFirstLoad = IsLoading = false;
                IsFirstPopulate = false;

                // The null-conditional calls skip reporting if resolution failed or
                // LoadingDataFinished returns null.
                performanceTracker?.LoadingDataFinished()?.OpenPageFinished();
            }
        }

        #endregion
        /// <summary>
        /// Flags read by OnAppearing; DisableAll stops automatic loading on every appearance,
        /// leaving explicit calls such as RefreshCommand to load data.
        /// </summary>
        protected class PopulateOptionsClass
        {
            public bool PopulateOnCreate { get; set; }
            public bool PopulateOnBack { get; set; }
            public bool PopulateOnResume { get; set; }
            public void DisableAll()
            {
                PopulateOnCreate = false;
                PopulateOnBack = false;
                PopulateOnResume = false;
            }
        }

    }
}
