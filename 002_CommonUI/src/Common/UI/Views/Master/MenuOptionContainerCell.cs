/*
 * Hosts one entry of the master menu list: a cell whose grid holds a padded content area above an
 * optional separator. When a binding context arrives, the cell picks a content view from the view
 * model's type and flags (switch, header, sub-menu or plain label) and calls that view's
 * SetBindings. It then sets the background, separator height and row height. The content is picked
 * only once; later binding context changes reuse it, and its bindings follow the inherited
 * context.
 */
using static Common.Resources.AppResources;
using Common.UI.CustomControls;
using Common.UI.ViewModels.Master;
using Common.UI.Views.Master.OptionCells;
using Common.ViewModels;
using Xamarin.Forms;

namespace Common.UI.Views.Master
{
    public class MenuOptionContainerCell : ExtendedCell
    {
        #region Fields

        private Grid _rootGrid;
        private ContentView _contentView;
        private SeparatorView _separatorView;

        #endregion

        #region Properties

        /// <summary>
        /// Holds the chosen content view; it is null until the first binding context change.
        /// </summary>
        private View _view;

        /// <summary>
        /// Non-null once _view is set, since every view GetContentForModel returns implements
        /// IOptionCellContent. OnBindingContextChanged relies on this as its built-once check.
        /// </summary>
        private IOptionCellContent OptionCellContent => _view as IOptionCellContent;
        /// <summary>
        /// A direct cast, so BindingContext must be a MasterOptionCellViewModel whenever the
        /// content is chosen.
        /// </summary>
        private MasterOptionCellViewModel ViewModel => (MasterOptionCellViewModel)BindingContext;

        #endregion

        public MenuOptionContainerCell() : base(null)
        {
        }

        #region Methods

        protected override void Initialize()
        {
            _rootGrid = new Grid()
            {
                RowSpacing = 0,
                Padding = 0,
                ColumnDefinitions = new ColumnDefinitionCollection
                {
                    new ColumnDefinition {Width = new GridLength(1, GridUnitType.Star)}
                },
                RowDefinitions = new RowDefinitionCollection
                {
                    new RowDefinition {Height = new GridLength(1, GridUnitType.Star)},
                    new RowDefinition {Height = GridLength.Auto}
                }
            };

            _contentView = new ContentView
            {
                AutomationId = string.Concat(GetType().Name, "__contentView"),

                Padding = new Thickness
                {
                    Left = Constants.HorizontalPadding,
                    Right = Constants.HorizontalPadding
                }
            };

            // Hidden at the start; SetBindings ties its visibility to IsSeparatorVisible.
            _separatorView = new SeparatorView(Colors.Navi300)
            {
                AutomationId = string.Concat(GetType().Name, "__separatorView"),
                IsVisible = false
            };
        }

        protected override void BuildLayout()
        {
            _rootGrid.Children.Add(_contentView);
            // The separator goes in row 1, which has Auto height, under the content in star-sized
            // row 0.
            _rootGrid.Children.Add(_separatorView, 0, 1);

            View = _rootGrid;
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();

            if (OptionCellContent == null)
            {
                _view = GetContentForModel(ViewModel);
                // The content gets no bindings until this call, which runs right after it is
                // created.
                OptionCellContent?.SetBindings();

                if (ViewModel.IsSubMenu)
                {
                    _contentView.BackgroundColor = Colors.Navi600;
                }

                if (ViewModel.IsSeparatorVisible)
                {
                    // The height is set only if the flag is true at the first binding. Visibility
                    // is bound, so it can still change later.
                    _separatorView.HeightRequest = SeparatorView.DefaultHeight;
                }

                _contentView.Content = _view;

                // Example: a header row on a device with a scaled screen height of 560 gets height
                // 30. At 640, or for any non-header row, it gets Constants.CellHeight.
                if (ViewModel.IsHeaderMenu && Device.Info.ScaledScreenSize.Height < 600)
                {
                    Height = 30;
                    _rootGrid.HeightRequest = 30;
                }
                else
                {
                    Height = Constants.CellHeight;
                    _rootGrid.HeightRequest = Constants.CellHeight;
                }
            }
        }

        protected override void SetBindings()
        {
            base.SetBindings();

            _separatorView.SetBinding(VisualElement.IsVisibleProperty, nameof(MasterOptionCellViewModel.IsSeparatorVisible));
        }

        #endregion

        private View GetContentForModel(BaseCellViewModel viewModel)
        {
            switch (viewModel)
            {
                // Switch view models get the switch row before any header or sub-menu flag is
                // checked.
                case ViewModels.Master.SwitchOptionCellViewModel _:
                    return new SwitchCellContent();
                default:
                    // Reads the ViewModel property rather than the parameter; at the one call site
                    // both refer to BindingContext.
                    return ViewModel.IsHeaderMenu
                        ? new HeaderLabelCellContent()
                        : ViewModel.IsSubMenu
                            ? (View)new DetailedLabelCell()
                            : new LabelCellContent();
            }
        }
    }
}
