/*
 * Composes the full master menu in a RelativeLayout: the header across the top, the footer pinned
 * to the bottom, and a non-scrolling options list filling the space between them. The constructor
 * runs Initialize, BuildLayout, ApplyStyles and SetBindings in that order, driving the same steps
 * on the header and footer views, then subscribes to item taps. SetContext pushes the
 * MasterPageViewModel down to each child. A tap runs the tapped option's command, first closing
 * the menu for sub-menu items.
 */
namespace Common.UI.Views.Master
{
    using System;
    using System.Linq;
    using System.Threading.Tasks;

    using Common.UI.CustomControls;
    using Common.UI.ViewModels;
    using Common.UI.ViewModels.Master;
    using Core.Extensions;

    using Xamarin.Forms;

    /// <summary>
    ///     The master view.
    /// </summary>
    public class MasterView : RelativeLayout
    {
        /// <summary>
        ///     The is app icon visible.
        /// </summary>
        private readonly bool _isAppIconVisible;

        /// <summary>
        ///     The footer view.
        /// </summary>
        private MasterFooterView _footerView;

        /// <summary>
        ///     The header view.
        /// </summary>
        private MasterHeaderView _headerView;

        /// <summary>
        ///     The options list view.
        /// </summary>
        private ExtendedListView _optionsListView;

        /// <summary>
        ///     Initializes a new instance of the <see cref="MasterView" /> class.
        /// </summary>
        public MasterView()
            : this(false)
        {
        }

        /// <summary>
        ///     Initializes a new instance of the <see cref="MasterView" /> class.
        /// </summary>
        /// <param name="isAppIconVisible">
        ///     The is App Icon Visible.
        /// </param>
        public MasterView(bool isAppIconVisible)
        {
            // Stored before Initialize because Initialize passes it to the header, which reads it
            // while creating its icon.
            this._isAppIconVisible = isAppIconVisible;

            // Order matters: Initialize creates every child, BuildLayout places them, and
            // ApplyStyles and SetBindings touch controls that only exist after Initialize.
            this.Initialize();
            this.BuildLayout();
            this.ApplyStyles();
            this.SetBindings();
            // The handler is static, so it finds the view model through the sender's
            // BindingContext rather than through this instance.
            this._optionsListView.ItemTapped += ListViewItemTapped;
        }

        /// <summary>
        ///     Gets the view model.
        /// </summary>
        public MasterPageViewModel ViewModel => this.BindingContext as MasterPageViewModel;

        /// <summary>
        ///     The build layout.
        /// </summary>
        public void BuildLayout()
        {
            // The header and footer build their own content before they are placed in this layout.
            this._headerView.BuildLayout();
            this._footerView.BuildLayout();

            this.Children.Add(
                this._headerView,
                widthConstraint: Constraint.RelativeToParent(parent => parent.Width));

            // The list starts one separator height below the header's bottom and takes the height
            // left after the header, separator and footer. Example: with a parent 800 high, a
            // header 100 high at the top, a separator 1 high and a footer 140 high, the list
            // starts at 101 and is 559 high.
            this.Children.Add(
                this._optionsListView,
                null,
                Constraint.RelativeToView(
                    this._headerView,
                    (parent, sibling) => sibling.Bounds.Bottom + SeparatorView.DefaultHeight),
                Constraint.RelativeToParent(parent => parent.Width),
                Constraint.RelativeToView(
                    this._headerView,
                    (parent, sibling) => parent.Height - sibling.Height - SeparatorView.DefaultHeight
                                          - this._footerView.HeightRequest));

            // The footer's top is the parent height minus its HeightRequest, so with 800 and 140
            // it starts at 660 and ends exactly at the bottom. This relies on the HeightRequest
            // the footer sets in its Initialize.
            this.Children.Add(
                this._footerView,
                null,
                Constraint.RelativeToParent(parent => parent.Height - this._footerView.HeightRequest),
                Constraint.RelativeToParent(parent => parent.Width));
        }

        /// <summary>
        ///     The apply styles.
        /// </summary>
        public void ApplyStyles()
        {
            this._headerView.ApplyStyles();
            this._footerView.ApplyStyles();
            // The header and the whole menu share the Navi600 background, the same colour as the
            // footer rows.
            this._headerView.BackgroundColor = Common.Resources.AppResources.Colors.Navi600;
            this.BackgroundColor = Common.Resources.AppResources.Colors.Navi600;
        }

        /// <summary>
        ///     The initialize.
        /// </summary>
        public void Initialize()
        {
            this._headerView = new MasterHeaderView
                                   {
                                       IsAppIconVisible = this._isAppIconVisible,
                                       AutomationId = this.GetType().Name + "__headerView"
                                   };

            this._footerView = new MasterFooterView
                                   {
                                       AutomationId = this.GetType().Name + "__footerView"
                                   };


            // HasUnevenRows set in the initializer overrides the false passed to the constructor,
            // and RowHeight -1 leaves row heights to the cells. Scrolling is off, so the list's
            // height comes only from the constraint set in BuildLayout.
            this._optionsListView = new ExtendedListView(ListViewCachingStrategy.RetainElement, hasUnevenRows: false)
                                        {
                                            AutomationId = this.GetType().Name
                                                           + "__optionsListView",
                                            VerticalOptions = LayoutOptions.FillAndExpand,
                                            ItemTemplate = new DataTemplate(typeof(MenuOptionContainerCell)),
                                            HasUnevenRows = true,
                                            RowHeight = -1,
                                            ScrollEnabled = false,
                                        };

            this._headerView.Initialize();
            this._footerView.Initialize();
        }

        /// <summary>
        ///     The set bindings.
        /// </summary>
        public void SetBindings()
        {
            // ItemsSource binds to Options on the BindingContext, and each item is rendered
            // through MenuOptionContainerCell.
            this._optionsListView.SetBinding(
                ItemsView<Cell>.ItemsSourceProperty,
                nameof(MasterPageViewModel.Options));

            this._headerView.AddBindings();
            this._footerView.AddBindings();
        }

        /// <summary>
        ///     The set context.
        /// </summary>
        public void SetContext()
        {
            // ViewModel is the current BindingContext cast to MasterPageViewModel, so this
            // reassigns the same object, or null if the context is another type. It then copies
            // that value to the header, footer and list.
            this.BindingContext = this.ViewModel;
            this._headerView.BindingContext = this.ViewModel;
            this._footerView.BindingContext = this.ViewModel;
            this._optionsListView.BindingContext = this.ViewModel;
        }

        /// <summary>
        ///     The list view item tapped.
        /// </summary>
        /// <param name="sender">
        ///     The sender.
        /// </param>
        /// <param name="e">
        ///     The e.
        /// </param>
        private static async void ListViewItemTapped(object sender, ItemTappedEventArgs e)
        {
            // Only MasterOptionCellViewModel items are handled. For any other item, the only
            // effect is clearing the selection below.
            if (e.Item is MasterOptionCellViewModel tappedItem)
            {
                // Sub-menu items other than switch options close the master first, through
                // CloseMasterCommand on the sending list's BindingContext. A null at any step
                // skips that call.
                if (tappedItem.IsSubMenu && !(tappedItem is SwitchOptionCellViewModel))
                {
                    (((sender as BindableObject)?.BindingContext as MasterPageViewModel)
                        ?.CloseMasterCommand)?.Execute(null);
                    // On iOS tablets, items that navigate get a short pause before their command
                    // runs, but only when the list sits inside a FlyoutPage.
                    if (Device.RuntimePlatform == "iOS" && Device.Idiom == TargetIdiom.Tablet && tappedItem.IsNeedNavigation)
                    {
                        // The ancestor check scans the sequence Generate produces from successive
                        // Parent values. The 250 ms delay resumes on the captured context because
                        // of ConfigureAwait(true), so the item command runs back on the UI thread.
                        if (((sender as Element)?.Generate(element => element.Parent)).OfType<FlyoutPage>().Any())
                        {
                            await Task.Delay(250).ConfigureAwait(true);
                        }
                    }
                }

                // The command receives the item itself as its parameter, and a null command is
                // skipped.
                tappedItem.Command?.Execute(tappedItem);
            }

            if (sender is ListView listView)
            {
                // Clearing the selection stops the tapped row from staying selected after each
                // tap.
                listView.SelectedItem = null;
            }
        }
    }
}
