/*
 * Builds the bottom part of the master menu: a separator line, a vertical list of footer links
 * made from the bound FooterLinks collection, and a logout row, all stacked at the bottom of a
 * view whose height depends on the device. The overrides are lifecycle steps that must run in
 * order. Initialize creates every control, and BuildLayout, ApplyStyles and AddBindings then
 * arrange, style and bind those controls, so calling any of them first dereferences null fields.
 * Bindings resolve against the view's BindingContext, which MasterView sets to a
 * MasterPageViewModel, and the nested LinkView renders each footer link item.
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
    ///     The master footer view.
    /// </summary>
    public class MasterFooterView : BaseView
    {
        /// <summary>
        ///     The logout gesture recognizer.
        /// </summary>
        private readonly TapGestureRecognizer _logoutGestureRecognizer = new TapGestureRecognizer();

        /// <summary>
        ///     The links layout.
        /// </summary>
        private TemplatedStackLayout _linksLayout;

        /// <summary>
        ///     The logout button.
        /// </summary>
        private ExtendedButton _logoutButton;

        /// <summary>
        /// Wraps the logout button so that the whole row, padding included, is the tap target and
        /// carries the row background.
        /// </summary>
        private ContentView _logoutButtonContentView;

        /// <summary>
        ///     The root stack layout.
        /// </summary>
        private StackLayout _rootStackLayout;

        /// <summary>
        ///     The add bindings.
        /// </summary>
        public override void AddBindings()
        {
            // Base bindings go first. The two below need LogOutCommand and FooterLinks on the
            // BindingContext; without them the logout row does nothing when tapped and no links
            // appear.
            base.AddBindings();
            this._logoutGestureRecognizer.SetBinding(TapGestureRecognizer.CommandProperty, nameof(MasterPageViewModel.LogOutCommand));
            // FooterLinks is a string path, so renaming that view-model property is not caught at
            // compile time, unlike the nameof path above.
            this._linksLayout.SetBinding(TemplatedStackLayout.ItemsSourceProperty, "FooterLinks");
        }

        /// <summary>
        ///     The apply styles.
        /// </summary>
        public override void ApplyStyles()
        {
            base.ApplyStyles();
            // The button must already exist, so Initialize has to have run.
            this._logoutButton.SetStyle(AppResources.Styles.LogoutButtonStyle);
        }

        /// <summary>
        ///     The build layout.
        /// </summary>
        public override void BuildLayout()
        {
            // Children are added in display order: a separator, the links, then the logout row.
            // The stack's End alignment keeps the group at the bottom when the view is taller than
            // its content.
            this._rootStackLayout.Children.Add(new SeparatorView(AppResources.Colors.Navi300));
            this._rootStackLayout.Children.Add(this._linksLayout);
            this._rootStackLayout.Children.Add(this._logoutButtonContentView);

            this.Content = this._rootStackLayout;
        }

        /// <summary>
        ///     The initialize.
        /// </summary>
        public override void Initialize()
        {
            // The height is one of two fixed values (140 or 200) picked by
            // DeviceExtensions.OnDevice. MasterView reads this HeightRequest to place the footer
            // and size the options list, so it must be set before that layout runs.
            this.HeightRequest = DeviceExtensions.OnDevice(140, 200);

            this._rootStackLayout = new StackLayout
                                        {
                                            Spacing = 0,
                                            VerticalOptions = LayoutOptions.End
                                        };

            // The button is only drawn here. InputTransparent lets taps fall through to the
            // surrounding content view, whose gesture recognizer holds the logout command. The
            // negative image inset pulls the icon 15 units left, and OnPlatform gives one platform
            // an extra 7.5 left margin and the other none.
            this._logoutButton = new ExtendedButton
                                     {
                                         HorizontalOptions = LayoutOptions.StartAndExpand,
                                         VerticalOptions = LayoutOptions.CenterAndExpand,
                                         HeightRequest = AppResources.Constants.CellHeight,
                                         ImageInsets = new Thickness
                                                           {
                                                               Left = -15
                                                           },
                                         Margin = DeviceExtensions.OnPlatform(
                                             new Thickness
                                                 {
                                                     Left = 7.5
                                                 },
                                             (Thickness)0),
                                         InputTransparent = true,
                                         ImageSource = ImageSource.FromFile("log_out"),
                                         Text = CommonResources.LogoutButton
                                     };

            // The row has the shared cell height and horizontal padding on both sides. The gesture
            // recognizer created with the field is attached here, and AddBindings later binds its
            // command.
            this._logoutButtonContentView = new ContentView
                                                {
                                                    HeightRequest = AppResources.Constants.CellHeight,
                                                    Padding = new Thickness(AppResources.Constants.HorizontalPadding, 0),
                                                    GestureRecognizers = { this._logoutGestureRecognizer },
                                                    Content = this._logoutButton,
                                                    BackgroundColor = AppResources.Colors.Navi600
                                                };

            // Each item in the bound collection gets a fresh LinkView; the factory ignores its
            // item argument. The second factory creates the separator views that the layout
            // places, and WithLastSeparator is turned on.
            this._linksLayout = new TemplatedStackLayout(vm => new LinkView(), 
                                    () => new SeparatorView(AppResources.Colors.Navi300)
                                              {
                                                  AutomationId = this.GetType().Name + "_separatorView",
                                                  IsVisible = true
                                              })
                                    {
                                        Spacing = 0,
                                        VerticalOptions = LayoutOptions.End,
                                        WithLastSeparator = true
                                    };
        }

        /// <summary>
        ///     The remove bindings.
        /// </summary>
        public override void RemoveBindings()
        {
            // Removes its own bindings before calling the base method, which is the reverse of the
            // order in AddBindings.
            this._logoutGestureRecognizer.RemoveBinding(TapGestureRecognizer.CommandProperty);
            this._linksLayout.RemoveBinding(TemplatedStackLayout.ItemsSourceProperty);
            base.RemoveBindings();
        }

        /// <summary>
        ///     The link view.
        /// </summary>
        private class LinkView : BaseView<MasterPageViewModel.FooterLinkViewModel>
        {
            /// <summary>
            ///     The label.
            /// </summary>
            private ExtendedLabel _label;

            /// <summary>
            ///     The tap gesture recognizer.
            /// </summary>
            private TapGestureRecognizer _tapGestureRecognizer;

            /// <summary>
            ///     The add bindings.
            /// </summary>
            public override void AddBindings()
            {
                base.AddBindings();
                // Title and Command are read from each FooterLinkViewModel, so each link shows its
                // own title and runs its own command.
                this._label.SetBinding(Label.TextProperty, nameof(MasterPageViewModel.FooterLinkViewModel.Title));
                this._tapGestureRecognizer.SetBinding(TapGestureRecognizer.CommandProperty, nameof(MasterPageViewModel.FooterLinkViewModel.Command));
            }

            /// <summary>
            ///     The apply styles.
            /// </summary>
            public override void ApplyStyles()
            {
                // Sets the link row background to Navi600, the same colour as the logout row.
                this.BackgroundColor = AppResources.Colors.Navi600;
            }

            /// <summary>
            ///     The build layout.
            /// </summary>
            public override void BuildLayout()
            {
                base.BuildLayout();
                this.Content = this._label;
            }

            /// <summary>
            ///     The initialize.
            /// </summary>
            public override void Initialize()
            {
                base.Initialize();
                // The vertical margin is one of two per-device values (12 or 16) and the
                // horizontal margin is the shared padding, so each link row's height comes from
                // the label plus these margins.
                this._label = new ExtendedLabel
                                {
                                    BackgroundColor = Color.Green,
                                    VerticalOptions = LayoutOptions.Center,
                                    Margin = new Thickness(
                                        AppResources.Constants.HorizontalPadding,
                                        DeviceExtensions.OnDevice(12, 16)),
                                    Style = AppResources.Styles.MasterLabelStyle
                                };

              this._tapGestureRecognizer = new TapGestureRecognizer();
                // The recognizer is attached to the whole LinkView, not just the label, so a tap
                // anywhere in the row runs the bound command.
                this.GestureRecognizers.Add(this._tapGestureRecognizer);
            }

            /// <summary>
            ///     The remove bindings.
            /// </summary>
            public override void RemoveBindings()
            {
                // Clears the same two bindings AddBindings set. Here the base call comes first,
                // unlike in the outer view.
                base.RemoveBindings();
                this._label.RemoveBinding(Label.TextProperty);
                this._tapGestureRecognizer.RemoveBinding(TapGestureRecognizer.CommandProperty);
            }
        }
    }
}
