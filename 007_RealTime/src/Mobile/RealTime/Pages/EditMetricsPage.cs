/*
 * Builds a screen that lists metric items under a search bar, with a Done button below the list
 * and a "no results" label laid over them. Initialize creates every control and looks up the color
 * picker service, handing it the user color palette. BuildLayout, ApplyStyles and SetBindings then
 * place, style and bind those fields, so they rely on Initialize having run first. Search text,
 * the item list, the save command and the visibility flags all come from EditMetricsViewModel
 * through bindings. Tapping a row opens the color picker for that item, and the tap handler is
 * attached only between OnAppearing and OnDisappearing.
 */
using Common.Infrastructure.Extensions;
using Common.Resources;
using Common.UI.Converters;
using Common.UI.CustomControls;
using Common.UI.CustomControls.ColorPicker.Abstract;
using Common.UI.Extensions;
using static RealTime.Resources.AppResources;
using RealTime.ViewModels.EditMetrics;
using RealTime.Views.EditMetrics;
using Xamarin.Forms;
using ControlColors = Common.Resources.AppResources.Colors;
using AppResources = RealTime.Resources.AppResources;
using Constants = Common.Resources.AppResources.Constants;
using SearchBarStyle = Common.Resources.AppResources.SearchBarStyle;

namespace RealTime.Pages
{
    public class EditMetricsPage : BasePage<EditMetricsViewModel>
    {
        ExtendedButton _doneButton;
        ExtendedListView _listMetricsView;
        StackLayout _contentLayout;
        ExtendedSearchBar _searchBar;
        SeparatorView _listSeparatorHeader;
        IColorPickerService _colorService;
        ExtendedButton _searchCancelButton;
        ExtendedLabel _noResultsLabel;

        public EditMetricsPage() : base(true, false)
        {
        }

        public override void Initialize()
        {
            base.Initialize();

            _doneButton = new ExtendedButton
            {
                AutomationId = $"{GetType().Name}__doneButton",
                Text = "Done"
            };

            // MaxLength 40 caps what the user can type, and so caps the SearchText the view model
            // receives through the binding.
            _searchBar = new ExtendedSearchBar
            {
                AutomationId = $"{GetType().Name}__searchBar",
                MaxLength = 40,
                CancelIconColor = ControlColors.Gray100,
                ShowCancelButton = false,
                SearchIconColor = ControlColors.Gray100
            };
            // These attached properties only set the iOS bar tint and cursor colors, so other
            // platforms use their defaults.
            ExtendedSearchBar.SetiOSBarTintColor(_searchBar, ControlColors.Navi900);
            ExtendedSearchBar.SetiOSCursorColor(_searchBar, ControlColors.Teal400);

            _searchCancelButton = new ExtendedButton
            {
                AutomationId = $"{GetType().Name}__searchCancelButton",
                Text = "Cancel",
                Margin = new Thickness { Right = Constants.HorizontalPadding },
            };

            _noResultsLabel = new ExtendedLabel
            {
                AutomationId = $"{GetType().Name}__noResultsLabel",
                HorizontalOptions = LayoutOptions.Center,
                Text = MobileResources.NoResultsFound,
                Style = AppResources.Styles.Labels.Gray22
            };

            _listSeparatorHeader = new SeparatorView(ControlColors.SeparatorColor);

            // RecycleElement reuses EditMetricsCell instances as rows scroll. Every row gets the
            // same fixed height because HasUnevenRows is false.
            _listMetricsView = new ExtendedListView(ListViewCachingStrategy.RecycleElement, false)
            {
                AutomationId = $"{GetType().Name}__listMetricsView",
                Header = _listSeparatorHeader,
                ItemTemplate = new DataTemplate(typeof(EditMetricsCell)),
                SeparatorVisibility = SeparatorVisibility.Default,
                SeparatorColor = ControlColors.SeparatorColor,
                HasUnevenRows = false,
                RowHeight = AppResources.Constants.NewListViewRowHeight
            };

            // The service may be absent, so each use goes through ?.; without it the palette is
            // not set and tapping a row does nothing.
            _colorService = DependencyService.Get<IColorPickerService>();
            _colorService?.SetColorOptions(AppResources.Colors.UserAvailableColors);

            // Spacing 0 keeps the search bar, list and Done button flush, stacked top to bottom in
            // that order.
            _contentLayout = new StackLayout
            {
                AutomationId = $"{GetType().Name}__contentLayout",
                Spacing = 0,
                Children =
                {
                    _searchBar,
                    _listMetricsView,
                    _doneButton
                }
            };
        }

        public override void BuildLayout()
        {
            base.BuildLayout();

            if (Device.RuntimePlatform == Device.Android)
            {
                NavigationBar.InvalidateMiddleSectionTopPadding(0);
            }

            NavigationBar.AddItems(BackButton, TitleLabel, null);

            // The content stack is pinned at the origin with the parent's full width and height,
            // so it fills the whole root layout.
            RootRelativeLayout.Children.Add(_contentLayout,
                Constraint.Constant(0),
                Constraint.Constant(0),
                Constraint.RelativeToParent(parent => parent.Width),
                Constraint.RelativeToParent(parent => parent.Height));

            // It is added after the content stack, so it draws above the list, full width at a
            // fixed offset from the top; its visibility comes from IsSearchEmpty.
            RootRelativeLayout.Children.Add(_noResultsLabel, widthConstraint: Constraint.RelativeToParent(p => p.Width), yConstraint: Constraint.Constant(Constants.NoResultFoundPaddingTop));

            // This must come after both Add calls, or the progress overlay would sit under the
            // content and the label.
            RootRelativeLayout.RaiseChild(ProgressBarRelativeLayout);
        }

        public override void ApplyStyles()
        {
            base.ApplyStyles();

            _doneButton.SetStyle(AppResources.Styles.ButtonMain);
            _searchCancelButton.SetStyle(Common.Resources.AppResources.Styles.NavigationButtonStyle);
            _searchBar.SetStyle(new SearchBarStyle
            {
                Margin = new Thickness(Constants.HorizontalPadding, DeviceExtensions.DeviceValue(12), Constants.HorizontalPadding, DeviceExtensions.DeviceValue(12)),
                HeightRequest = DeviceExtensions.DeviceValue(36),
                CornerRadius = DeviceExtensions.DeviceValue(10),
                FontSize = DeviceExtensions.DeviceValue(17)
            });
        }

        public override void SetBindings()
        {
            base.SetBindings();

            _doneButton.SetBinding(Button.CommandProperty, nameof(ViewModel.SaveCommand));
            // Enabled state and opacity follow the same IsDoneButtonEnabled flag. The converter is
            // given 1 and 0.6 as its two opacity values.
            _doneButton.SetBinding(VisualElement.IsEnabledProperty, nameof(ViewModel.IsDoneButtonEnabled));
            _doneButton.SetBinding(VisualElement.OpacityProperty, nameof(ViewModel.IsDoneButtonEnabled), converter: new DisableOpacityConverter(1d,
                                                                                                                                              0.6));
            // SearchBar.Text binds two-way by default, so typed text reaches SearchText, which the
            // view model can use to filter EditMetricsItemsViewModels.
            _searchBar.SetBinding(SearchBar.TextProperty, nameof(ViewModel.SearchText));
            // The header separator above the first row is shown only while IsListNotEmpty is true.
            _listSeparatorHeader.SetBinding(VisualElement.IsVisibleProperty, nameof(ViewModel.IsListNotEmpty));
            _noResultsLabel.SetBinding(VisualElement.IsVisibleProperty, nameof(ViewModel.IsSearchEmpty));
            _listMetricsView.SetBinding(ItemsView<Cell>.ItemsSourceProperty, nameof(ViewModel.EditMetricsItemsViewModels));
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Attaching here and detaching in OnDisappearing keeps exactly one handler
            // subscription per visible period, so repeated appearances do not stack handlers.
            _listMetricsView.ItemTapped += ListItemTappedHandler;
        }

        protected override void OnDisappearing()
        {
            _listMetricsView.ItemTapped -= ListItemTappedHandler;
            base.OnDisappearing();
        }

        void ListItemTappedHandler(object sender, ItemTappedEventArgs e)
        {
            // The pattern match skips null and any item that is not an EditMetricItemViewModel.
            if (e.Item is EditMetricItemViewModel metricItem)
            {
                // The title is set before the picker is shown so it displays the tapped metric's
                // name. The item itself is passed so the picker's choice can apply to it.
                _colorService?.SetPickerTitle(metricItem.Name);
                _colorService?.ShowPicker(metricItem);
            }
        }
    }
}
