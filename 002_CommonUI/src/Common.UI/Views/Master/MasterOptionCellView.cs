/*
 * Defines a menu row cell that shows one label bound to the Text of a MasterOptionCellViewModel,
 * indented from the left edge. It fills in the hooks of ExtendedCell: Initialize creates the
 * label, BuildLayout wraps it and assigns the cell's View, ApplyStyles styles it and SetBindings
 * binds it. The label must exist before the other three hooks use it.
 */
namespace Common.UI.Views.Master
{
    using Common.Infrastructure.Extensions;
    using Common.UI.CustomControls;
    using Common.UI.Extensions;
    using Common.UI.ViewModels.Master;
    using Xamarin.Forms;

    using AppResources = Common.Resources.AppResources;

    /// <summary>
    ///     The master option cell view.
    /// </summary>
    public class MasterOptionCellView : ExtendedCell
    {
        /// <summary>
        ///     The text label.
        /// </summary>
        private ExtendedLabel _textLabel;

        /// <summary>
        ///     Initializes a new instance of the <see cref="MasterOptionCellView" /> class.
        /// </summary>
        public MasterOptionCellView()
            : base(null)
        {
        }

        /// <summary>
        ///     The apply styles.
        /// </summary>
        protected override void ApplyStyles()
        {
            this._textLabel.SetStyle(AppResources.Styles.MasterLabelStyle);
        }

        /// <summary>
        ///     The build layout.
        /// </summary>
        protected override void BuildLayout()
        {
            // The left padding is twice the shared horizontal padding. If that constant were 15,
            // the text would start 30 in, deeper than the single padding used by the header and
            // footer rows.
            var rootGrid = new ContentView
                             {
                                 AutomationId = this.GetType().Name + "_View",
                                 Padding = new Thickness
                                               {
                                                   Left = AppResources.Constants.HorizontalPadding * 2
                                               },
                                 Content = this._textLabel
                             };

            this.View = rootGrid;
        }

        /// <summary>
        ///     The initialize.
        /// </summary>
        protected override void Initialize()
        {
            this._textLabel = new ExtendedLabel
                                  {
                                      AutomationId = this.GetType().Name + "__textLabel",
                                      HorizontalOptions = LayoutOptions.StartAndExpand,
                                      VerticalOptions =
                                          LayoutOptions.CenterAndExpand
                                  };
        }

        /// <summary>
        ///     The set bindings.
        /// </summary>
        protected override void SetBindings()
        {
            // The binding uses nameof, so the path follows renames of
            // MasterOptionCellViewModel.Text. It resolves against the cell's BindingContext, the
            // list item.
            this._textLabel.SetBinding(Label.TextProperty, nameof(MasterOptionCellViewModel.Text));
        }
    }
}
