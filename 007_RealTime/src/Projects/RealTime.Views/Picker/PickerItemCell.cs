/*
 * Builds a fixed-height picker row as a two-column grid, with a fixed-width check box image and a
 * star-width name label, and binds both of them, plus the image's tap, to the row's picker item
 * view model. Initialize creates the views and the grid. BuildLayout puts the grid into the cell,
 * ApplyStyles styles the label, and SetBindings wires the bindings. Each of these later steps uses
 * the fields that Initialize sets, so Initialize has to run before them.
 */
using Common.Infrastructure.Extensions;
using Common.UI.CustomControls;
using Common.UI.Extensions;
using RealTime.ViewModels.Picker;
using static RealTime.Resources.AppResources;
using Xamarin.Forms;

namespace RealTime.Views.Picker
{
    /// <summary>
    /// An item under a picker group: its check box and its name; a tap on the check box selects or deselects it.
    /// </summary>
    public class PickerItemCell : BaseCell
    {
        public static readonly double CellHeight = Common.Resources.AppResources.Constants.CellHeight;

        /// <summary>
        /// The grid's left inset of 40 device-scaled units, set against the shared horizontal
        /// padding on the right.
        /// </summary>
        private static readonly int LeftCellPadding = 40.DeviceValue();

        private Image _selectionImage;
        private TapGestureRecognizer _selectionGestureRecognizer;
        private ExtendedLabel _nameLabel;
        private Grid _rootGrid;

        public PickerItemCell() : base(null)
        {
        }

        protected override void Initialize()
        {
            base.Initialize();

            // The recognizer is created before the image so that it can go into the image's
            // GestureRecognizers. Its command is bound later, in SetBindings, so only a tap on the
            // check box image reaches the item's command, not a tap anywhere on the row.
            _selectionGestureRecognizer = new TapGestureRecognizer();
            _selectionImage = new Image
            {
                AutomationId = $"{GetType().Name}__selectionImage",
                HeightRequest = Constants.CheckBoxImageSize,
                WidthRequest = Constants.CheckBoxImageSize,
                GestureRecognizers = { _selectionGestureRecognizer }
            };
            _nameLabel = new ExtendedLabel
            {
                AutomationId = $"{GetType().Name}__nameLabel",
                VerticalTextAlignment = TextAlignment.Center,
                LineBreakMode = LineBreakMode.TailTruncation
            };
            // The first column is exactly as wide as the check box, and the label takes the rest,
            // cutting off the tail of a name that is too long.
            _rootGrid = new Grid
            {
                Padding = new Thickness(LeftCellPadding, 0, Common.Resources.AppResources.Constants.HorizontalPadding, 0),
                ColumnSpacing = 11.DeviceValue(),
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = Constants.CheckBoxImageSize },
                    new ColumnDefinition { Width = GridLength.Star }
                },
                Children =
                {
                    { _selectionImage, 0, 0 },
                    { _nameLabel, 1, 0 }
                }
            };
        }

        protected override void BuildLayout()
        {
            base.BuildLayout();

            Height = CellHeight;
            // Uses the grid built in Initialize; if Initialize has not run, View is set to null.
            View = _rootGrid;
        }

        protected override void ApplyStyles()
        {
            base.ApplyStyles();

            _nameLabel.SetStyle(Styles.NotificationTypeNameLabelStyle);
        }

        protected override void SetBindings()
        {
            base.SetBindings();

            // The paths resolve against the cell's binding context, so each row shows the name,
            // the icon and the command of its own item.
            _nameLabel.SetBinding(Label.TextProperty, nameof(BasePickerItemViewModel.Name));
            _selectionImage.SetBinding(Image.SourceProperty, nameof(BasePickerItemViewModel.SelectedStateIcon));
            _selectionGestureRecognizer.SetBinding(TapGestureRecognizer.CommandProperty, nameof(BasePickerItemViewModel.ChangeIsSelectedStateCommand));
        }
    }
}
