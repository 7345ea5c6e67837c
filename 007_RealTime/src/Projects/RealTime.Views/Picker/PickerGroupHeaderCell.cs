/*
 * Builds a picker group header row with a checkbox image, a title and an expand/collapse image,
 * laid out in a six-column grid on a dark background. Taps on the left checkbox area run the view
 * model's selection command. Taps on the title or the right-hand expand area run its expand
 * command. The cell also pushes a scroll command out to its binding context through
 * SectionExpandedCommand. When the context runs that command after a group opens, the parent
 * ListView scrolls so the group's child rows come into view. The controls created in Initialize
 * are used by BuildLayout, ApplyStyles and SetBindings, so Initialize must run before them.
 */
using System.Threading.Tasks;
using System.Windows.Input;
using Common.Helpers;
using Common.Infrastructure.Extensions;
using Common.UI.Converters;
using Common.UI.CustomControls;
using Common.UI.Extensions;
using Common.UI.Interfaces;
using RealTime.Enums;
using RealTime.ViewModels.NotificationSettings;
using static RealTime.Resources.AppResources;
using Xamarin.Forms;

namespace RealTime.Views.Picker
{
    public class PickerGroupHeaderCell : BaseCell
    {
        /// <summary>
        /// OneWayToSource makes the value set on this cell flow out to the bound source property,
        /// not the other way round.
        /// </summary>
        public static readonly BindableProperty SectionExpandedCommandProperty =
            BindingHelper.Create<ExtendedButton, ICommand>(nameof(SectionExpandedCommand), null, null, BindingMode.OneWayToSource);

        private static readonly int LeftCellPadding = 12.DeviceValue();
        private static readonly int ColumnSpacing = 11.DeviceValue();
        private static readonly int ExpandTouchViewAdditionalWidth = 16.DeviceValue();

        private IListViewPlatformHelper _listViewPlatformHelper;
        private Image _selectionImage;
        private ExtendedLabel _titleLabel;
        private Image _expandImage;

        private TapGestureRecognizer _expandTouchViewGestureRecognizer;
        private TapGestureRecognizer _selectionImageGestureRecognizer;

        private BoxView
            _selectionImageGestureBoxView; // Have intentionally merged gesture recognizers, so the touch area is bigger

        private BoxView _expandImageGestureBoxView;

        private Grid _rootGrid;

        public PickerGroupHeaderCell() : base(null)
        {
        }

        public ICommand SectionExpandedCommand
        {
            get => (ICommand)GetValue(SectionExpandedCommandProperty);
            set => SetValue(SectionExpandedCommandProperty, value);
        }

        protected override void Initialize()
        {
            base.Initialize();

            _listViewPlatformHelper = DependencyService.Get<IListViewPlatformHelper>();

            _selectionImageGestureRecognizer = new TapGestureRecognizer();

            _selectionImage = new Image
            {
                AutomationId = $"{GetType().Name}__selectionImage",
                HeightRequest = Constants.CheckBoxImageSize,
                WidthRequest = Constants.CheckBoxImageSize
            };
            // Placed across grid columns 0 to 2 (the right index is exclusive), so a tap on the
            // left padding, the checkbox or the spacing column reaches the selection recognizer.
            _selectionImageGestureBoxView = new BoxView
            {
                AutomationId = $"{GetType().Name}__selectionImageGestureBoxView",
                GestureRecognizers = { _selectionImageGestureRecognizer }
            };

            // One recognizer is shared by the title label and the expand box view, so a single
            // command binding wires both tap areas.
            _expandTouchViewGestureRecognizer = new TapGestureRecognizer();

            _titleLabel = new ExtendedLabel
            {
                AutomationId = $"{GetType().Name}__titleLabel",
                VerticalTextAlignment = TextAlignment.Center,
                LineBreakMode = LineBreakMode.TailTruncation,
                GestureRecognizers = { _expandTouchViewGestureRecognizer }
            };

            // Right-aligned across columns 3 to 5, its width is the image width, plus the right
            // padding, plus 16 device units, so the tap zone reaches 16 units into the title
            // column.
            _expandImageGestureBoxView = new BoxView
            {
                AutomationId = $"{GetType().Name}__expandImageGestureBoxView",
                HorizontalOptions = LayoutOptions.End,
                WidthRequest = Constants.ExpandCollapseImageWidth + Common.Resources.AppResources.Constants.HorizontalPadding + ExpandTouchViewAdditionalWidth,
                GestureRecognizers = { _expandTouchViewGestureRecognizer }
            };

            _expandImage = new Image { AutomationId = $"{GetType().Name}__expandImage", WidthRequest = Constants.ExpandCollapseImageWidth };

            _rootGrid = new Grid
            {
                AutomationId = $"{GetType().Name}__rootGrid",
                BackgroundColor = Common.Resources.AppResources.Colors.Navi800,
                ColumnSpacing = 0,
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = LeftCellPadding },
                    new ColumnDefinition { Width = Constants.CheckBoxImageSize },
                    new ColumnDefinition { Width = ColumnSpacing },
                    new ColumnDefinition { Width = GridLength.Star },
                    new ColumnDefinition { Width = Constants.ExpandCollapseImageWidth },
                    new ColumnDefinition { Width = Common.Resources.AppResources.Constants.HorizontalPadding }
                },
                Children =
                {
                    { _selectionImage, 1, 0 },
                    { _selectionImageGestureBoxView, 0, 3, 0, 1 },
                    { _titleLabel, 3, 0 },
                    { _expandImage, 4, 0 },
                    { _expandImageGestureBoxView, 3, 6, 0, 1 }
                }
            };

            // Wraps the scroll logic in a command taking a (header index, child count) tuple; the
            // binding in SetBindings hands this instance to the context's SectionExpandedCommand.
            SetValue(SectionExpandedCommandProperty, new Command<(int groupHeaderIndex, int itemsCount)>(parameter => OnExpandViewGestureRecognizerTapped(parameter.groupHeaderIndex, parameter.itemsCount)));
        }

        protected override void BuildLayout()
        {
            base.BuildLayout();

            // This fixed height is also subtracted from the list height when the scroll page size
            // is computed.
            Height = Constants.ListViewGroupHeaderHeight;
            View = _rootGrid;
            View.HeightRequest = Height;
        }

        protected override void ApplyStyles()
        {
            base.ApplyStyles();

            _titleLabel.SetStyle(Styles.NotificationTypesGroupTitleLabelStyle);
        }

        protected override void SetBindings()
        {
            base.SetBindings();

            _titleLabel.SetBinding(Label.TextProperty, nameof(NotificationSettingsHeaderViewModel.Title));

            // Captured before the binding below replaces AutomationId, so every converted value
            // keeps the same fixed prefix.
            var selectionImageAutomationsPrefix = _selectionImage.AutomationId;

            // Maps the state to an image file name: Unselected gives "unchecked", PartialSelected
            // gives "partial_checked", and any other value gives "checked".
            _selectionImage.SetBinding(Image.SourceProperty, nameof(NotificationSettingsHeaderViewModel.SelectionType), converter: new GenericValueConverter<SelectionType, ImageSource>(selectionType =>
            {
                var checkStateString = string.Empty;

                if (selectionType == SelectionType.Unselected)
                {
                    checkStateString = "un";
                }
                else if (selectionType == SelectionType.PartialSelected)
                {
                    checkStateString = "partial_";
                }

                return ImageSource.FromFile($"{checkStateString}checked");
            }));

            _selectionImage.SetBinding(AutomationIdProperty, nameof(NotificationSettingsHeaderViewModel.SelectionType), converter: new AutomationStatusConverter<SelectionType>(selectionImageAutomationsPrefix));

            _expandImage.SetBinding(Image.SourceProperty, nameof(NotificationSettingsHeaderViewModel.IsExpandedStateIcon));
            _expandTouchViewGestureRecognizer.SetBinding(TapGestureRecognizer.CommandProperty, nameof(NotificationSettingsHeaderViewModel.ChangeIsExpandedStateCommand));

            _selectionImageGestureRecognizer.SetBinding(TapGestureRecognizer.CommandProperty, nameof(NotificationSettingsHeaderViewModel.ChangeIsSelectedStateCommand));

            SetBinding(SectionExpandedCommandProperty, new Binding(nameof(SectionExpandedCommand)));
        }

        private async void OnExpandViewGestureRecognizerTapped(int groupHeaderItemIndex, int childItemsInGroup)
        {
            // Assumes the cell's Parent is the ListView itself; any other parent makes this cast
            // throw.
            var listView = (ListView)Parent;
            // Counts how many item rows fit below the header; for example, a 600-high list, a
            // 50-high header and 55-high items give (600 - 50) / 55 = 10.
            var pageSize = (int)((listView.Height - Height) / PickerItemCell.CellHeight);
            var itemsSource = (System.Collections.IList)listView.ItemsSource;

            // Compares the page size with the group's child count to choose how far down the
            // scroll target lies.
            var hasAdditionalItemsOnScreen = pageSize >= childItemsInGroup;

            // With 10 rows per page, a group of 4 children targets header index + 4 (its last
            // child), and a group of 25 targets header index + 10, one page below the header. The
            // index is into the flat ItemsSource, so the sum must be within its count or the
            // lookup throws.
            var indexToScroll = groupHeaderItemIndex + (hasAdditionalItemsOnScreen ? childItemsInGroup : pageSize);
            var itemToScroll = itemsSource[indexToScroll];
            // ConfigureAwait(false) lets the continuation run off the UI thread, which is why the
            // visibility check and the scroll are posted back with BeginInvokeOnMainThread.
            await Task.Delay(100).ConfigureAwait(false);

            Device.BeginInvokeOnMainThread(() =>
            {
                var isIndexToScrollVisible = _listViewPlatformHelper.IsCellFullyVisible(listView, indexToScroll);
                if (!isIndexToScrollVisible)
                {
                    // Scrolls only when the platform helper reports the target row as not fully
                    // visible; the animation flag is chosen per platform.
                    listView.ScrollTo(itemToScroll, ScrollToPosition.MakeVisible, DeviceExtensions.OnPlatform(true, false));
                }
            });
        }
    }
}
