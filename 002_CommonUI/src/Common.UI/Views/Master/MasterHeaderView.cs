/*
 * Builds the top part of the master menu: an optional app icon beside a column holding the user
 * name and, beneath it, a location icon with the location name, all bound to a
 * MasterPageViewModel. As with the footer, Initialize must run before BuildLayout, ApplyStyles and
 * AddBindings, because those steps only arrange, style and bind controls that Initialize creates.
 * IsAppIconVisible is read once, inside Initialize, so it has to be set before that call. Changing
 * it later does not show or hide the icon.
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
    ///     The master header view.
    /// </summary>
    public class MasterHeaderView : BaseView
    {
        /// <summary>
        ///     The image length.
        /// </summary>
        private static readonly int ImageLength = DeviceExtensions.OnDevice(15, 20);

        /// <summary>
        ///     The spacing.
        /// </summary>
        private static readonly int Spacing = DeviceExtensions.OnDevice(4, 6);

        /// <summary>
        ///     The app image.
        /// </summary>
        private Image _appImage;

        /// <summary>
        ///     The location image.
        /// </summary>
        private Image _locationImage;

        /// <summary>
        ///     The location name label.
        /// </summary>
        private ExtendedLabel _locationNameLabel;

        /// <summary>
        ///     The user name label.
        /// </summary>
        private ExtendedLabel _userNameLabel;

        /// <summary>
        ///     Gets or sets a value indicating whether is app icon visible.
        /// </summary>
        public bool IsAppIconVisible { get; set; }

        /// <summary>
        ///     The add bindings.
        /// </summary>
        public override void AddBindings()
        {
            // Both labels bind by nameof to MasterPageViewModel properties, so they only show text
            // once MasterView assigns that view model as the BindingContext.
            base.AddBindings();
            this._userNameLabel.SetBinding(Label.TextProperty, nameof(MasterPageViewModel.UserName));
            this._locationNameLabel.SetBinding(Label.TextProperty, nameof(MasterPageViewModel.LocationName));
        }

        /// <summary>
        ///     The apply styles.
        /// </summary>
        public override void ApplyStyles()
        {
            base.ApplyStyles();
            // The name and location labels get different styles, and both must already exist from
            // Initialize.
            this._userNameLabel.SetStyle(AppResources.Styles.MasterLabelStyle);
            this._locationNameLabel.SetStyle(AppResources.Styles.MasterLocationLabelStyle);
        }

        /// <summary>
        ///     The build layout.
        /// </summary>
        public override void BuildLayout()
        {
            // The outer wrapper has a fixed height of 75 and is offset from the top by the shared
            // StatusBarPadding constant. The 50-high row inside it is centred vertically.
            var contentView = new ContentView
                                  {
                                      HeightRequest = 75,
                                      Margin = new Thickness
                                                   {
                                                       Top =
                                                           AppResources.Constants.StatusBarPadding
                                                   }
                                  };

            // Despite its name this is a horizontal StackLayout: the app icon on the left, then a
            // column that fills the rest of the width, holding the user name above a row with the
            // location icon and name. When the icon is hidden, the stack skips it and it takes no
            // space. Inside the innermost stack, Spacing = Spacing assigns the static per-device
            // field to the layout's own property.
            var rootGrid = new StackLayout
                               {
                                   Padding = new Thickness(
                                       AppResources.Constants.HorizontalPadding,
                                       0),
                                   VerticalOptions = LayoutOptions.Center,
                                   HeightRequest = 50,
                                   Spacing = 0,
                                   Orientation = StackOrientation.Horizontal,
                                   Children =
                                       {
                                           this._appImage,
                                           new StackLayout
                                               {
                                                   VerticalOptions = LayoutOptions.Center,
                                                   HorizontalOptions = LayoutOptions.FillAndExpand,
                                                   Spacing = 0,
                                                   Children =
                                                       {
                                                           this._userNameLabel,
                                                           new StackLayout
                                                               {
                                                                   Orientation =
                                                                       StackOrientation.Horizontal,
                                                                   Spacing = Spacing,
                                                                   Children =
                                                                       {
                                                                           this._locationImage,
                                                                           this._locationNameLabel
                                                                       }
                                                               }
                                                       }
                                               }
                                       }
                               };

            // Each call builds fresh wrapper layouts around the same controls and replaces
            // Content.
            contentView.Content = rootGrid;
            this.Content = contentView;
        }

        /// <summary>
        ///     The initialize.
        /// </summary>
        public override void Initialize()
        {
            // Visibility is copied from IsAppIconVisible at this moment. The image is a fixed 50
            // by 50 square with a right margin of 10, loaded from the source named app.
            this._appImage = new Image
                                 {
                                     IsVisible = this.IsAppIconVisible,
                                     Margin = new Thickness
                                                  {
                                                      Right = 10
                                                  },
                                     HeightRequest = 50,
                                     WidthRequest = 50,
                                     Source = "app"
                                 };

            // Tail truncation keeps a long user name on one line ending in an ellipsis, so it
            // never wraps inside the fixed-height header.
            this._userNameLabel = new ExtendedLabel
                                      {
                                          AutomationId = this.GetType().Name + "__userNameLabel",
                                          HorizontalOptions = LayoutOptions.StartAndExpand,
                                          VerticalOptions = LayoutOptions.CenterAndExpand,
                                          LineBreakMode = LineBreakMode.TailTruncation
                                      };

            this._locationNameLabel = new ExtendedLabel
                                          {
                                              AutomationId = this.GetType().Name + "__locationNameLabel",
                                              VerticalOptions = LayoutOptions.CenterAndExpand,
                                              LineBreakMode = LineBreakMode.TailTruncation
                                          };

            // The icon is a square sized by ImageLength, for example 15 by 15 or 20 by 20
            // depending on the device.
            this._locationImage = new Image
                                      {
                                          AutomationId = this.GetType().Name + "__locationImage",
                                          HorizontalOptions = LayoutOptions.Start,
                                          VerticalOptions = LayoutOptions.CenterAndExpand,
                                          WidthRequest = ImageLength,
                                          HeightRequest = ImageLength,
                                          Source = ImageSource.FromFile(
                                              "location")
                                      };
        }

        /// <summary>
        ///     The remove bindings.
        /// </summary>
        public override void RemoveBindings()
        {
            // Bindings are removed before the base call, the reverse of the order in AddBindings.
            this._locationNameLabel.RemoveBinding(Label.TextProperty);
            this._userNameLabel.RemoveBinding(Label.TextProperty);
            base.RemoveBindings();
        }
    }
}
