/*
 * Exposes a home screen's state as bindable properties and ties each one, by member name, to a
 * HomeViewModel. Each property is a BindableProperty plus a CLR wrapper that reads and writes it
 * through GetValue and SetValue. SetBindings links the bound properties to view model members
 * through the page's binding context, so data flows from the view model into these properties. The
 * constructor seeds the pager limit, ApplyStyles sets the root background, and OnDisappearing
 * passes the disappearing event to the view model before the base handling runs.
 */
using System;
using System.Collections.Generic;
using System.Windows.Input;
using Common.Helpers;
using Common.Infrastructure.Extensions;
using Common.UI.Pages.Master;
using static Common.Resources.AppResources;
using static RealTime.Resources.AppResources;
using RealTime.ViewModels;
using RealTime.ViewModels.Home.iOS;
using RealTime.ViewModels.Home;
using RealTime.Views;
using Colors = Common.Resources.AppResources.Colors;
using Constants = RealTime.Resources.AppResources.Constants;
using Xamarin.Forms;


namespace RealTime.Pages.Home.iOS
{
    /// <summary>
    /// T is constrained to HomeViewModel so the member names in SetBindings and the OnDisappearing
    /// call on ViewModel resolve against that class.
    /// </summary>
    public class HomePage<T> : DetailPage<T> where T : HomeViewModel
    {
        #region Public Properties

        /// <summary>
        /// The default comes from DeviceExtensions.OnDevice, which picks either 44.0 or 66.0.
        /// SetBindings gives this property no binding, so that default holds unless code sets it.
        /// </summary>
        public static readonly BindableProperty HeaderHeightProperty = BindingHelper.Create<HomePage<T>, double>(nameof(HeaderHeight), DeviceExtensions.OnDevice(44.0, 66.0));

        /// <summary>
        /// DateTime.MinValue is the value read before the SelectedDate binding delivers one.
        /// </summary>
        public static readonly BindableProperty SelectedDateProperty = BindingHelper.Create<HomePage<T>, DateTime>(nameof(SelectedDate), DateTime.MinValue);

        public static readonly BindableProperty LocationNameProperty = BindingHelper.Create<HomePage<T>, string>(nameof(LocationName), null);

        public static readonly BindableProperty RefreshCommandProperty = BindingHelper.Create<HomePage<T>, ICommand>(nameof(RefreshCommand));

        public static readonly BindableProperty ShowMasterCommandProperty = BindingHelper.Create<HomePage<T>, ICommand>(nameof(ShowMasterCommand));

        public static readonly BindableProperty OnDateSelectedCommandProperty = BindingHelper.Create<HomePage<T>, ICommand>(nameof(OnDateSelectedCommand));

        /// <summary>
        /// The default is an empty list, so a read before the MetricModels binding resolves gets no
        /// items instead of null.
        /// </summary>
        public static readonly BindableProperty ItemsProperty = BindingHelper.Create<HomePage<T>, IEnumerable<HomeMetricModel>>(nameof(Items), new List<HomeMetricModel>());

        public static readonly BindableProperty TapCommandProperty = BindingHelper.Create<HomePage<T>, ICommand>(nameof(TapCommand));

        public static readonly BindableProperty LongPressCommandProperty = BindingHelper.Create<HomePage<T>, ICommand>(nameof(LongPressCommand));

        public static readonly BindableProperty EditModeEnabledProperty = BindingHelper.Create<HomePage<T>, bool>(nameof(EditModeEnabled));

        public static readonly BindableProperty EditDateEnabledProperty = BindingHelper.Create<HomePage<T>, bool>(nameof(EditDateEnabled));

        public static readonly BindableProperty DiscardChangesCommandProperty = BindingHelper.Create<HomePage<T>, ICommand>(nameof(DiscardChangesCommand));

        public static readonly BindableProperty ApplyChangesCommandProperty = BindingHelper.Create<HomePage<T>, ICommand>(nameof(ApplyChangesCommand));

        public static readonly BindableProperty AddMetricCommandProperty = BindingHelper.Create<HomePage<T>, ICommand>(nameof(AddMetricCommand));

        public static readonly BindableProperty RemoveMetricCommandProperty = BindingHelper.Create<HomePage<T>, ICommand>(nameof(RemoveMetricCommand));

        public static readonly BindableProperty ChangeColorCommandProperty = BindingHelper.Create<HomePage<T>, ICommand>(nameof(ChangeColorCommand));

        public static readonly BindableProperty LastRefreshTimeProperty = BindingHelper.Create<HomePage<T>, string>(nameof(LastRefreshTime));

        /// <summary>
        /// The default tuple (5, 2) means rowCount 5 and columnCount 2 until the view model's
        /// GridSize arrives through the binding.
        /// </summary>
        public static readonly BindableProperty GridSizeProperty = BindingHelper.Create<HomePage<T>, (int rowCount, int columnCount)>(nameof(GridSize), (5, 2));

        public static readonly BindableProperty IsDetailedModeProperty = BindingHelper.Create<HomePage<T>, bool>(nameof(IsDetailedMode));

        public static readonly BindableProperty IsConsolidationModeProperty = BindingHelper.Create<HomePage<T>, bool>(nameof(IsConsolidationMode));

        public static readonly BindableProperty PagerMaximumVisibleItemsProperty = BindingHelper.Create<HomePage<T>, int>(nameof(PagerMaximumVisibleItems));

        public static readonly BindableProperty IsSaveButtonEnabledProperty = BindingHelper.Create<HomePage<T>, bool>(nameof(IsSaveButtonEnabled));

        public static readonly BindableProperty IsBottomMenuVisibleProperty = BindingHelper.Create<HomePage<T>, bool>(nameof(IsBottomMenuVisible));

        /// <summary>
        /// The value is nullable, so it can hold no index. Its default binding mode is TwoWay, so a
        /// change made on the page is written back to HomeViewModel.CurrentPageIndex as well as
        /// read from it.
        /// </summary>
        public static readonly BindableProperty CurrentPageIndexProperty = BindingHelper.Create<HomePage<T>, int?>(nameof(CurrentPageIndex), defaultBindingMode: BindingMode.TwoWay);

        public static readonly BindableProperty TabsSourceProperty = BindingHelper.Create<TabBar, IEnumerable<TabViewModel>>(nameof(TabsSource));

        public static readonly BindableProperty IsDateHiddenProperty = BindingHelper.Create<HomePage<T>, bool>(nameof(IsDateHidden));

        public double HeaderHeight
        {
            get { return (double)GetValue(HeaderHeightProperty); }
            set { SetValue(HeaderHeightProperty, value); }
        }

        public DateTime SelectedDate
        {
            get { return (DateTime)GetValue(SelectedDateProperty); }
            set { SetValue(SelectedDateProperty, value); }
        }

        public string LocationName
        {
            get { return (string)GetValue(LocationNameProperty); }
            set { SetValue(LocationNameProperty, value); }
        }

        public ICommand RefreshCommand
        {
            get { return (ICommand)GetValue(RefreshCommandProperty); }
            set { SetValue(RefreshCommandProperty, value); }
        }

        public ICommand ShowMasterCommand
        {
            get { return (ICommand)GetValue(ShowMasterCommandProperty); }
            set { SetValue(ShowMasterCommandProperty, value); }
        }

        public ICommand OnDateSelectedCommand
        {
            get { return (ICommand)GetValue(OnDateSelectedCommandProperty); }
            set { SetValue(OnDateSelectedCommandProperty, value); }
        }

        public IList<HomeMetricModel> Items
        {
            get { return (List<HomeMetricModel>)GetValue(ItemsProperty); }
            set { SetValue(ItemsProperty, value); }
        }

        public (int rowCount, int columnCount) GridSize
        {
            // The cast uses element names RowCount and ColumnCount while the property declares
            // rowCount and columnCount. Tuple element names are not part of the runtime type, so
            // values map by position: row first, column second.
            get { return ((int RowCount, int ColumnCount))GetValue(GridSizeProperty); }
            set { SetValue(GridSizeProperty, value); }
        }

        public ICommand TapCommand
        {
            get { return (ICommand)GetValue(TapCommandProperty); }
            set { SetValue(TapCommandProperty, value); }
        }

        public ICommand LongPressCommand
        {
            get { return (ICommand)GetValue(LongPressCommandProperty); }
            set { SetValue(LongPressCommandProperty, value); }
        }

        public bool EditModeEnabled
        {
            get { return (bool)GetValue(EditModeEnabledProperty); }
            set { SetValue(EditModeEnabledProperty, value); }
        }

        public bool EditDateEnabled
        {
            get { return (bool)GetValue(EditDateEnabledProperty); }
            set { SetValue(EditDateEnabledProperty, value); }
        }

        public ICommand DiscardChangesCommand
        {
            get { return (ICommand)GetValue(DiscardChangesCommandProperty); }
            set { SetValue(DiscardChangesCommandProperty, value); }
        }

        public ICommand ApplyChangesCommand
        {
            get { return (ICommand)GetValue(ApplyChangesCommandProperty); }
            set { SetValue(ApplyChangesCommandProperty, value); }
        }

        public ICommand AddMetricCommand
        {
            get { return (ICommand)GetValue(AddMetricCommandProperty); }
            set { SetValue(AddMetricCommandProperty, value); }
        }

        public ICommand RemoveMetricCommand
        {
            get { return (ICommand)GetValue(RemoveMetricCommandProperty); }
            set { SetValue(RemoveMetricCommandProperty, value); }
        }

        public ICommand ChangeColorCommand
        {
            get { return (ICommand)GetValue(ChangeColorCommandProperty); }
            set { SetValue(ChangeColorCommandProperty, value); }
        }

        public string LastRefreshTime
        {
            get { return (string)GetValue(LastRefreshTimeProperty); }
            set { SetValue(LastRefreshTimeProperty, value); }
        }

        public bool IsConsolidationMode
        {
            get => (bool)GetValue(IsConsolidationModeProperty);
            set => SetValue(IsConsolidationModeProperty, value);
        }

        public bool IsDetailedMode
        {
            get => (bool)GetValue(IsDetailedModeProperty);
            set => SetValue(IsDetailedModeProperty, value);
        }

        /// <summary>
        /// Set once in the constructor from Constants and given no binding in SetBindings.
        /// </summary>
        public int PagerMaximumVisibleItems
        {
            get => (int)GetValue(PagerMaximumVisibleItemsProperty);
            set => SetValue(PagerMaximumVisibleItemsProperty, value);
        }

        /// <summary>
        /// Bound to HomeViewModel.HasChanges rather than a member of the same name, so the save
        /// button follows whether the view model reports pending changes.
        /// </summary>
        public bool IsSaveButtonEnabled
        {
            get => (bool)GetValue(IsSaveButtonEnabledProperty);
            set => SetValue(IsSaveButtonEnabledProperty, value);
        }

        public bool IsBottomMenuVisible
        {
            get => (bool)GetValue(IsBottomMenuVisibleProperty);
            set => SetValue(IsBottomMenuVisibleProperty, value);
        }

        public int? CurrentPageIndex
        {
            get => (int?)GetValue(CurrentPageIndexProperty);
            set => SetValue(CurrentPageIndexProperty, value);
        }

        public IEnumerable<TabViewModel> TabsSource
        {
            get => (IEnumerable<TabViewModel>)GetValue(TabsSourceProperty);
            set => SetValue(TabsSourceProperty, value);
        }

        public bool IsDateHidden
        {
            get { return (bool)GetValue(IsDateHiddenProperty); }
            set { SetValue(IsDateHiddenProperty, value); }
        }

        /// <summary>
        /// This is computed on every read, is not a bindable property, and uses integer 44 or 66
        /// from the same OnDevice choice as HeaderHeight's default.
        /// </summary>
        public int DateLocationFrameHeight => DeviceExtensions.OnDevice(44, 66);

        #endregion

        /// <summary>
        /// The four boolean arguments configure DetailPage. The pager limit is assigned here
        /// because no binding supplies it.
        /// </summary>
        public HomePage() : base(true, false, false, false)
        {
            PagerMaximumVisibleItems = Constants.PagerMaximumVisibleItems;
        }

        public override void ApplyStyles()
        {
            // The base styles are applied first, so the background colour set next on
            // ProtectedRootRelativeLayout wins over any value base set for it.
            base.ApplyStyles();
            ProtectedRootRelativeLayout.BackgroundColor = Colors.Navi900;
        }

        public override void SetBindings()
        {
            // Base bindings are set first, then each property below is bound by path to a view
            // model member. The path is resolved against the page's binding context, and nameof
            // keeps a rename of a HomeViewModel member from silently breaking the path.
            base.SetBindings();
            // IsLoadingProperty is not declared in this class. It is bound here to the view
            // model's loading flag.
            this.SetBinding(IsLoadingProperty, nameof(HomeViewModel.IsLoading));
            this.SetBinding(ItemsProperty, nameof(HomeViewModel.MetricModels));
            this.SetBinding(RefreshCommandProperty, nameof(HomeViewModel.RefreshCommand));
            this.SetBinding(ShowMasterCommandProperty, nameof(HomeViewModel.ShowMasterCommand));
            this.SetBinding(LocationNameProperty, nameof(HomeViewModel.LocationName));
            this.SetBinding(OnDateSelectedCommandProperty, nameof(HomeViewModel.OnDateSelectedCommand));
            this.SetBinding(SelectedDateProperty, nameof(HomeViewModel.SelectedDate));
            this.SetBinding(TapCommandProperty, nameof(HomeViewModel.TapMetricCommand));
            this.SetBinding(LongPressCommandProperty, nameof(HomeViewModel.LongPressMetricCommand));
            this.SetBinding(EditModeEnabledProperty, nameof(HomeViewModel.EditModeEnabled));
            this.SetBinding(EditDateEnabledProperty, nameof(HomeViewModel.EditDateEnabled));
            this.SetBinding(DiscardChangesCommandProperty, nameof(HomeViewModel.DiscardChangesCommand));
            this.SetBinding(ApplyChangesCommandProperty, nameof(HomeViewModel.ApplyChangesCommand));
            this.SetBinding(AddMetricCommandProperty, nameof(HomeViewModel.AddMetricCommand));
            this.SetBinding(RemoveMetricCommandProperty, nameof(HomeViewModel.RemoveMetricCommand));
            this.SetBinding(ChangeColorCommandProperty, nameof(HomeViewModel.ChangeColorCommand));
            // The page gets the view model's preformatted string, not a time value, so no
            // formatting happens on this side.
            this.SetBinding(LastRefreshTimeProperty, nameof(HomeViewModel.LastRefreshTimeString));
            this.SetBinding(GridSizeProperty, nameof(HomeViewModel.GridSize));
            this.SetBinding(IsDetailedModeProperty, nameof(HomeViewModel.IsDetailedMode));
            this.SetBinding(IsConsolidationModeProperty, nameof(HomeViewModel.IsConsolidationMode));
            // Links save-button state to HasChanges, as the property's name differs from the view
            // model member.
            this.SetBinding(IsSaveButtonEnabledProperty, nameof(HomeViewModel.HasChanges));
            this.SetBinding(IsBottomMenuVisibleProperty, nameof(HomeViewModel.IsBottomMenuVisible));
            // This binding uses the TwoWay default from the property's declaration, so an index
            // set here flows back to the view model.
            this.SetBinding(CurrentPageIndexProperty, nameof(HomeViewModel.CurrentPageIndex));
            // NavigationTabs feeds TabsSource, which is typed as a sequence of TabViewModel.
            this.SetBinding(TabsSourceProperty, nameof(HomeViewModel.NavigationTabs));
            this.SetBinding(IsDateHiddenProperty, nameof(HomeViewModel.IsDateHidden));
        }

        protected override void OnDisappearing()
        {
            // The view model is told first, then base.OnDisappearing runs, so any view model
            // cleanup happens before the page's own disappearing handling.
            this.ViewModel.OnDisappearing();
            base.OnDisappearing();
        }
    }
}
