/*
 * Turns a HomeViewModel into a carousel page. SetBindings copies the view model's page list, its
 * selection, the header state and the commands into bindable properties of the page. Each carousel
 * frame built by the item template binds its header and tab bar to those page properties by
 * explicit source, while its tile panel binds to the frame's own HomeFramePageViewModel. The
 * header state therefore lives once, on the page, and every frame shows the same values. The
 * selected frame flows back to the view model through the two-way SelectedItem binding, and
 * EditModeEnabled decides which of the two headers each frame shows.
 */
using System;
using System.Collections.Generic;
using System.Windows.Input;
using Common.Helpers;
using Common.Infrastructure.Extensions;
using Common.UI.CustomControls;
using Common.UI.Pages;
using RealTime.ViewModels;
using RealTime.ViewModels.Home.Android;
using RealTime.Views;
using RealTime.Views.Home.Android;
using Xamarin.Forms;

namespace RealTime.Pages.Home.Android
{
    /// <summary>
    /// The Android home: a carousel of metric frames, one page per <see cref="HomeFramePageViewModel"/>, under a
    /// header with the location, the date and the refresh time, and over the tab bar; in edit mode the header
    /// discards, saves or adds metrics. On a device HomeCarouselPageRenderer draws the header, date and tab bar.
    /// </summary>
    public class HomePage : ModeledExtendedCaruselPage<HomeViewModel>
    {
        #region Bindable properties

        /// <summary>
        /// Each of these properties mirrors one view model value. The frame headers can then bind
        /// to the page by source, because their own binding context is the frame's view model and
        /// not the HomeViewModel.
        /// </summary>
        public static readonly BindableProperty EditModeEnabledProperty = BindingHelper.Create<HomePage, bool>(nameof(EditModeEnabled));
        public static readonly BindableProperty EditDateEnabledProperty = BindingHelper.Create<HomePage, bool>(nameof(EditDateEnabled));
        public static readonly BindableProperty IsDateHiddenProperty = BindingHelper.Create<HomePage, bool>(nameof(IsDateHidden));
        /// <summary>
        /// Defaults to today, so the date picker has a value before the binding supplies one.
        /// </summary>
        public static readonly BindableProperty SelectedDateProperty = BindingHelper.Create<HomePage, DateTime>(nameof(SelectedDate), DateTime.Today);
        public static readonly BindableProperty LocationNameProperty = BindingHelper.Create<HomePage, string>(nameof(LocationName));
        public static readonly BindableProperty LastRefreshTimeProperty = BindingHelper.Create<HomePage, string>(nameof(LastRefreshTime));
        /// <summary>
        /// Bound to HasChanges in SetBindings, so the Save button in the edit header is enabled
        /// while the view model reports changes.
        /// </summary>
        public static readonly BindableProperty IsSaveButtonEnabledProperty = BindingHelper.Create<HomePage, bool>(nameof(IsSaveButtonEnabled));
        public static readonly BindableProperty IsBottomMenuVisibleProperty = BindingHelper.Create<HomePage, bool>(nameof(IsBottomMenuVisible));
        public static readonly BindableProperty TabsSourceProperty = BindingHelper.Create<HomePage, IEnumerable<TabViewModel>>(nameof(TabsSource));
        public static readonly BindableProperty DiscardChangesCommandProperty = BindingHelper.Create<HomePage, ICommand>(nameof(DiscardChangesCommand));
        public static readonly BindableProperty RefreshCommandProperty = BindingHelper.Create<HomePage, ICommand>(nameof(RefreshCommand));
        public static readonly BindableProperty ShowMasterCommandProperty = BindingHelper.Create<HomePage, ICommand>(nameof(ShowMasterCommand));
        public static readonly BindableProperty OnDateSelectedCommandProperty = BindingHelper.Create<HomePage, ICommand>(nameof(OnDateSelectedCommand));
        public static readonly BindableProperty ChooseNodeCommandProperty = BindingHelper.Create<HomePage, ICommand>(nameof(ChooseNodeCommand));
        public static readonly BindableProperty ApplyChangesCommandProperty = BindingHelper.Create<HomePage, ICommand>(nameof(ApplyChangesCommand));
        /// <summary>
        /// SetBindings binds this to the view model's AddMetricCommand, and the edit header's
        /// metrics button runs it.
        /// </summary>
        public static readonly BindableProperty EditMetricsCommandProperty = BindingHelper.Create<HomePage, ICommand>(nameof(EditMetricsCommand));
        public static readonly BindableProperty CarouselNavigationCommandProperty = BindingHelper.Create<HomePage, ICommand>(nameof(CarouselNavigationCommand));

        #endregion

        public HomePage()
        {
            // Every item of ItemsSource gets a new HomeFramePage that holds a reference to this
            // page, and its headers bind through that reference. The carousel sets the frame's
            // binding context to the item, and the tile panel binds to that.
            ItemTemplate = new DataTemplate(() => new HomeFramePage(this));
        }

        #region Properties

        public static int DateLocationFrameHeight => 44.OnDevice(66);

        public bool EditModeEnabled { get => (bool)GetValue(EditModeEnabledProperty); set => SetValue(EditModeEnabledProperty, value); }
        public bool EditDateEnabled { get => (bool)GetValue(EditDateEnabledProperty); set => SetValue(EditDateEnabledProperty, value); }
        public bool IsDateHidden { get => (bool)GetValue(IsDateHiddenProperty); set => SetValue(IsDateHiddenProperty, value); }
        public DateTime SelectedDate { get => (DateTime)GetValue(SelectedDateProperty); set => SetValue(SelectedDateProperty, value); }
        public string LocationName { get => (string)GetValue(LocationNameProperty); set => SetValue(LocationNameProperty, value); }
        public string LastRefreshTime { get => (string)GetValue(LastRefreshTimeProperty); set => SetValue(LastRefreshTimeProperty, value); }
        public bool IsSaveButtonEnabled { get => (bool)GetValue(IsSaveButtonEnabledProperty); set => SetValue(IsSaveButtonEnabledProperty, value); }
        public bool IsBottomMenuVisible { get => (bool)GetValue(IsBottomMenuVisibleProperty); set => SetValue(IsBottomMenuVisibleProperty, value); }
        public IEnumerable<TabViewModel> TabsSource { get => (IEnumerable<TabViewModel>)GetValue(TabsSourceProperty); set => SetValue(TabsSourceProperty, value); }
        public ICommand DiscardChangesCommand { get => (ICommand)GetValue(DiscardChangesCommandProperty); set => SetValue(DiscardChangesCommandProperty, value); }
        public ICommand RefreshCommand { get => (ICommand)GetValue(RefreshCommandProperty); set => SetValue(RefreshCommandProperty, value); }
        public ICommand ShowMasterCommand { get => (ICommand)GetValue(ShowMasterCommandProperty); set => SetValue(ShowMasterCommandProperty, value); }
        public ICommand OnDateSelectedCommand { get => (ICommand)GetValue(OnDateSelectedCommandProperty); set => SetValue(OnDateSelectedCommandProperty, value); }
        public ICommand ChooseNodeCommand { get => (ICommand)GetValue(ChooseNodeCommandProperty); set => SetValue(ChooseNodeCommandProperty, value); }
        public ICommand ApplyChangesCommand { get => (ICommand)GetValue(ApplyChangesCommandProperty); set => SetValue(ApplyChangesCommandProperty, value); }
        public ICommand EditMetricsCommand { get => (ICommand)GetValue(EditMetricsCommandProperty); set => SetValue(EditMetricsCommandProperty, value); }
        public ICommand CarouselNavigationCommand { get => (ICommand)GetValue(CarouselNavigationCommandProperty); set => SetValue(CarouselNavigationCommandProperty, value); }

        #endregion

        #region Overrides

        public override void SetBindings()
        {
            base.SetBindings();

            // ItemsSource produces one frame per page view model. SelectedItem is two-way, so
            // swiping writes SelectedPageModel back, and changing SelectedPageModel moves the
            // carousel.
            this.SetBinding(ItemsSourceProperty, nameof(HomeViewModel.PageViewModels));
            this.SetBinding(SelectedItemProperty, nameof(HomeViewModel.SelectedPageModel), BindingMode.TwoWay);
            this.SetBinding(EditModeEnabledProperty, nameof(HomeViewModel.EditModeEnabled));
            this.SetBinding(EditDateEnabledProperty, nameof(HomeViewModel.EditDateEnabled));
            this.SetBinding(IsDateHiddenProperty, nameof(HomeViewModel.IsDateHidden));
            this.SetBinding(SelectedDateProperty, nameof(HomeViewModel.SelectedDate));
            this.SetBinding(LocationNameProperty, nameof(HomeViewModel.LocationName));
            // The header shows the view model's preformatted string, not a time value.
            this.SetBinding(LastRefreshTimeProperty, nameof(HomeViewModel.LastRefreshTimeString));
            this.SetBinding(IsSaveButtonEnabledProperty, nameof(HomeViewModel.HasChanges));
            this.SetBinding(IsBottomMenuVisibleProperty, nameof(HomeViewModel.IsBottomMenuVisible));
            this.SetBinding(TabsSourceProperty, nameof(HomeViewModel.NavigationTabs));
            this.SetBinding(DiscardChangesCommandProperty, nameof(HomeViewModel.DiscardChangesCommand));
            this.SetBinding(RefreshCommandProperty, nameof(HomeViewModel.RefreshCommand));
            this.SetBinding(ShowMasterCommandProperty, nameof(HomeViewModel.ShowMasterCommand));
            this.SetBinding(OnDateSelectedCommandProperty, nameof(HomeViewModel.OnDateSelectedCommand));
            this.SetBinding(ChooseNodeCommandProperty, nameof(HomeViewModel.ChooseNodeCommand));
            this.SetBinding(ApplyChangesCommandProperty, nameof(HomeViewModel.ApplyChangesCommand));
            this.SetBinding(EditMetricsCommandProperty, nameof(HomeViewModel.AddMetricCommand));
            this.SetBinding(CarouselNavigationCommandProperty, nameof(HomeViewModel.CarouselNavigationCommand));
        }

        #endregion

        /// <summary>
        /// A frame of the carousel: the header bound to the home page, and the frame's tiles.
        /// </summary>
        private class HomeFramePage : ContentPage
        {
            /// <summary>
            /// Builds the frame's content once, when the template creates the frame. The header and
            /// the edit header are bound to homePage, the tile panel to the frame's binding context
            /// and the tab bar to homePage again, and they are stacked in that order.
            /// </summary>
            public HomeFramePage(HomePage homePage)
            {
                var datePicker = new DatePicker { AutomationId = $"{nameof(HomePage)}_datePicker" };
                // A picked date reaches the view model only through OnDateSelectedCommand, with
                // the new date as the parameter.
                datePicker.DateSelected += (sender, e) =>
                {
                    // With no command bound, the null-conditional call yields null, and ?? false
                    // turns that into a skip; a command whose CanExecute refuses the date is
                    // skipped as well.
                    if (homePage.OnDateSelectedCommand?.CanExecute(e.NewDate) ?? false)
                    {
                        homePage.OnDateSelectedCommand.Execute(e.NewDate);
                    }
                };

                // These paths name HomePage properties and resolve against homePage, not against
                // the frame. The choose-node button's visibility path goes through BindingContext
                // to read IsConsolidationMode from the HomeViewModel that the page is bound to.
                var header = new StackLayout
                {
                    Children =
                    {
                        Bound(new ExtendedButton($"{nameof(HomePage)}_masterButton") { ImageSource = "master_icon" }, Button.CommandProperty, nameof(ShowMasterCommand), homePage),
                        Bound(new ExtendedLabel($"{nameof(HomePage)}_locationNameLabel"), Label.TextProperty, nameof(LocationName), homePage),
                        Bound(Bound(datePicker, DatePicker.DateProperty, nameof(SelectedDate), homePage), IsEnabledProperty, nameof(EditDateEnabled), homePage),
                        Bound(Bound(new ExtendedButton($"{nameof(HomePage)}_lastRefreshTimeButton"), Button.TextProperty, nameof(LastRefreshTime), homePage), Button.CommandProperty, nameof(RefreshCommand), homePage),
                        Bound(Bound(new ExtendedButton($"{nameof(HomePage)}_chooseNodeButton") { Text = MobileResources.SelectNodeButton }, Button.CommandProperty, nameof(ChooseNodeCommand), homePage),
                            IsVisibleProperty, $"{nameof(BindingContext)}.{nameof(HomeViewModel.IsConsolidationMode)}", homePage)
                    }
                };
                // A third binding on the picker, made outside the initializer: the negation turns
                // IsDateHidden into visibility, so the picker is hidden while the flag is true.
                Bound(datePicker, IsVisibleProperty, nameof(IsDateHidden), homePage, new GenericNegation());

                // The edit-mode header holds discard, edit metrics (bound to AddMetricCommand) and
                // save, and save is enabled through IsSaveButtonEnabled.
                var editHeader = new StackLayout
                {
                    Orientation = StackOrientation.Horizontal,
                    Children =
                    {
                        Bound(new ExtendedButton($"{nameof(HomePage)}_discardButton") { Text = Common.CommonResources.CancelButton }, Button.CommandProperty, nameof(DiscardChangesCommand), homePage),
                        Bound(new ExtendedButton($"{nameof(HomePage)}_editMetricsButton") { Text = MobileResources.EditMetricsPageTitle }, Button.CommandProperty, nameof(EditMetricsCommand), homePage),
                        Bound(Bound(new ExtendedButton($"{nameof(HomePage)}_saveButton") { Text = "Save" }, Button.CommandProperty, nameof(ApplyChangesCommand), homePage),
                            IsEnabledProperty, nameof(IsSaveButtonEnabled), homePage)
                    }
                };
                // Both headers are bound to the same flag, one of them negated, so exactly one of
                // them is visible at any moment: the normal header outside edit mode and the edit
                // header inside it.
                Bound(header, IsVisibleProperty, nameof(EditModeEnabled), homePage, new GenericNegation());
                Bound(editHeader, IsVisibleProperty, nameof(EditModeEnabled), homePage);

                // The panel's bindings carry no source, so they read the frame's binding context,
                // the HomeFramePageViewModel of this carousel item, and they follow it when that
                // context changes.
                var panel = new HomeFramePanelView();
                panel.SetBinding(HomeFramePanelView.GridSizeProperty, nameof(HomeFramePageViewModel.GridSize));
                panel.SetBinding(HomeFramePanelView.TopPaddingProperty, nameof(HomeFramePageViewModel.TopPadding));
                panel.SetBinding(HomeFramePanelView.BottomPaddingProperty, nameof(HomeFramePageViewModel.BottomPadding));
                panel.SetBinding(HomeFramePanelView.MetricModelsProperty, nameof(HomeFramePageViewModel.MetricModels));
                panel.SetBinding(HomeFramePanelView.EditModeEnabledProperty, nameof(HomeFramePageViewModel.EditModeEnabled));
                panel.SetBinding(HomeFramePanelView.DeleteCommandProperty, nameof(HomeFramePageViewModel.DeleteCommand));
                panel.SetBinding(HomeFramePanelView.AddCommandProperty, nameof(HomeFramePageViewModel.AddCommand));
                panel.SetBinding(HomeFramePanelView.TapCommandProperty, nameof(HomeFramePageViewModel.TapCommand));
                panel.SetBinding(HomeFramePanelView.LongPressCommandProperty, nameof(HomeFramePageViewModel.LongPressCommand));
                panel.SetBinding(HomeFramePanelView.MoveCommandProperty, nameof(HomeFramePageViewModel.MoveCommand));
                panel.SetBinding(HomeFramePanelView.ChangeColorCommandProperty, nameof(HomeFramePageViewModel.ChangeColorCommand));

                // Every frame carries its own tab bar, bound to the same page properties, so all
                // frames show the same tabs and the same visibility.
                var tabBar = Bound(Bound(new TabBar(), TabBar.TabsSourceProperty, nameof(TabsSource), homePage), IsVisibleProperty, nameof(IsBottomMenuVisible), homePage);

                // The order sets the vertical layout: the header, or the edit header in edit mode,
                // then the tiles, then the tab bar.
                Content = new StackLayout { Children = { header, editHeader, panel, tabBar } };
            }

            /// <summary>
            /// Hands the frame's view model the command that releases the frame when its page goes away.
            /// </summary>
            protected override void OnBindingContextChanged()
            {
                // Called whenever the frame's binding context changes, including when the dispose
                // command itself clears it.
                base.OnBindingContextChanged();
                // The type check skips the null context set by the dispose command, so clearing
                // the context does not create another command.
                if (BindingContext is HomeFramePageViewModel viewModel)
                {
                    // Clearing the context detaches the panel's unsourced bindings from the view
                    // model. The headers keep working, because their bindings use homePage as an
                    // explicit source.
                    viewModel.DisposeCommand = new Command(() => BindingContext = null);
                }
            }

            /// <summary>
            /// Sets one binding with an explicit source and returns the same view, so the call can
            /// sit inside a collection initializer. Nesting Bound twice puts two bindings on one
            /// view, for example a command and IsEnabled on the save button.
            /// </summary>
            private static T Bound<T>(T view, BindableProperty property, string path, HomePage source, IValueConverter converter = null) where T : BindableObject
            {
                view.SetBinding(property, new Binding(path, converter: converter, source: source));
                return view;
            }

            /// <summary>
            /// Inverts a bool so that a flag meaning hidden or editing can drive IsVisible. Only
            /// Convert is overridden here; conversion back is left to the base class.
            /// </summary>
            private class GenericNegation : Common.UI.Converters.BaseValueConverter<bool, bool>
            {
                public override bool Convert(bool value, Type targetType, object parameter, System.Globalization.CultureInfo culture) => !value;
            }
        }
    }
}
