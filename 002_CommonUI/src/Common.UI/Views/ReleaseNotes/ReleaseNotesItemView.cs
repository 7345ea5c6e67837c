/*
 * Displays one release-notes entry: an optional warning box, a title and description, and an
 * image, stacked vertically and bound to a ReleaseNotesItemViewModel context. The constructor
 * creates, lays out, styles and binds the controls in that fixed order. Layout depends on device
 * orientation: in portrait the stack is the content directly, while in landscape the image gets a
 * computed width and the stack is wrapped in a ScrollView without bounce. Hiding the view scrolls
 * that ScrollView back to the top.
 */
namespace Common.UI.Views.ReleaseNotes
{
    using Common.Infrastructure.Extensions;
    using Common.UI.CustomControls;
    using Common.UI.Effects;
    using Common.UI.Extensions;
    using Common.UI.ViewModels.ReleaseNotes;
    using Xamarin.Forms;
    using Xamarin.Forms.Internals;

    using AppResources = Common.Resources.AppResources;

    /// <summary>
    ///     The release notes item view.
    /// </summary>
    public class ReleaseNotesItemView : ContentView
    {
        /// <summary>
        ///     The side padding.
        /// </summary>
        private static readonly int SidePadding = DeviceExtensions.DeviceValue(30);

        /// <summary>
        ///     The description label.
        /// </summary>
        private ExtendedLabel _descriptionLabel;

        /// <summary>
        ///     The image.
        /// </summary>
        private Image _image;

        /// <summary>
        ///     The image grid.
        /// </summary>
        private Grid _imageGrid;

        /// <summary>
        ///     The root layout.
        /// </summary>
        private StackLayout _rootLayout;

        /// <summary>
        ///     The title label.
        /// </summary>
        private ExtendedLabel _titleLabel;

        /// <summary>
        ///     The warning frame.
        /// </summary>
        private Frame _warningFrame;

        /// <summary>
        ///     The warning label.
        /// </summary>
        private ExtendedLabel _warningLabel;

        /// <summary>
        ///     Initializes a new instance of the <see cref="ReleaseNotesItemView" /> class.
        /// </summary>
        public ReleaseNotesItemView()
        {
            // Initialize must come first because every later step uses the controls it creates.
            // BuildLayout also performs the first orientation check.
            this.Initialize();
            this.BuildLayout();
            this.ApplyStyles();
            this.AddBindings();
        }

        /// <summary>
        ///     The update layout orientation.
        /// </summary>
        public void UpdateLayoutOrientation()
        {
            // Reads the orientation at call time, and nothing here subscribes to rotation, so this
            // must be called again whenever the orientation changes.
            if (Device.Info.CurrentOrientation.IsPortrait())
            {
                // -1 clears the width request so the grid fills the stack width. The content goes
                // back to the bare stack, dropping any ScrollView from an earlier landscape call.
                this._imageGrid.WidthRequest = -1;
                this.Content = this._rootLayout;
            }
            else
            {
                var screenSize = Device.Info.ScaledScreenSize;
                // The image width is the scaled screen height minus both side paddings. For
                // example, with a screen height of 400 and SidePadding at 30, the grid is 340
                // wide.
                this._imageGrid.WidthRequest = screenSize.Height - (2 * SidePadding);

                // A new ScrollView is created on each landscape call, with the bounce-disabled
                // effect resolved by its full name, and the stack is moved into it.
                var scrollView = new ScrollView();
                scrollView.Effects.Add(
                    Effect.Resolve(
                        BounceDisabledEffect.FullName));
                scrollView.Content = this._rootLayout;
                this.Content = scrollView;
            }
        }

        /// <summary>
        /// Called when a property has changed.
        /// </summary>
        /// <param name="propertyName"></param>
        protected override void OnPropertyChanged(string propertyName = null)
        {
            base.OnPropertyChanged(propertyName);

            // Reacts only when IsVisible turns false, and the scroll is instant. In portrait,
            // Content is not a ScrollView, so the call is skipped, and the returned task is not
            // awaited.
            if (propertyName == IsVisibleProperty.PropertyName && !this.IsVisible)
            {
                // scroll content to top
                (this.Content as ScrollView)?.ScrollToAsync(0, 0, false);
            }
        }

        /// <summary>
        ///     The add bindings.
        /// </summary>
        protected void AddBindings()
        {
            // Warning text and frame visibility bind by nameof to the view model.
            this._warningLabel.SetBinding(Label.TextProperty, nameof(ReleaseNotesItemViewModel.Warning));
            this._warningFrame.SetBinding(IsVisibleProperty, nameof(ReleaseNotesItemViewModel.IsWarningVisible));
            // Title, Description and Image are string paths, so they are not checked at compile
            // time.
            this._titleLabel.SetBinding(Label.TextProperty, "Title");
            this._descriptionLabel.SetBinding(Label.TextProperty, "Description");
            this._image.SetBinding(Image.SourceProperty, "Image");
        }

        /// <summary>
        ///     The apply styles.
        /// </summary>
        protected void ApplyStyles()
        {
            // Only the three labels get styles here. The frame and image keep the values set in
            // Initialize.
            this._warningLabel.SetStyle(AppResources.Styles.ReleaseNotesWarning);
            this._titleLabel.SetStyle(AppResources.Styles.ReleaseNotesTitle);
            this._descriptionLabel.SetStyle(AppResources.Styles.ReleaseNotesDescription);
        }

        /// <summary>
        ///     The build layout.
        /// </summary>
        protected void BuildLayout()
        {
            // The image is the single child of the one-cell grid, at column 0, row 0.
            this._imageGrid.Children.Add(this._image, 0, 0);
            // Content is set to the stack first, and UpdateLayoutOrientation then replaces it with
            // a ScrollView when in landscape.
            this.Content = this._rootLayout;
            this.UpdateLayoutOrientation();
        }

        /// <summary>
        ///     The initialize.
        /// </summary>
        protected void Initialize()
        {
            this._warningLabel = new ExtendedLabel
                                     {
                                         AutomationId = this.GetType().Name + "__warningLabel",
                                         HorizontalTextAlignment = TextAlignment.Center
                                     };

            this._titleLabel = new ExtendedLabel
                                   {
                                       AutomationId = this.GetType().Name + "__titleLabel"
                                   };

            // Long descriptions are cut off after 10 lines.
            this._descriptionLabel = new ExtendedLabel
                                         {
                                             AutomationId = this.GetType().Name + "__descriptionLabel",
                                             MaxLines = 10
                                         };

            // AspectFit keeps the whole image visible inside the grid cell without distorting it.
            this._image = new Image
                              {
                                  AutomationId = this.GetType().Name + "__image",
                                  Aspect = Aspect.AspectFit,
                                  VerticalOptions = LayoutOptions.StartAndExpand
                              };

            // One star row and one star column give the image the whole area of the grid. The
            // small top padding separates it from the text above.
            this._imageGrid = new Grid
                                  {
                                      ColumnDefinitions = new ColumnDefinitionCollection
                                                              {
                                                                  new ColumnDefinition
                                                                      {
                                                                          Width =
                                                                              new GridLength(1, GridUnitType.Star)
                                                                      }
                                                              },
                                      RowDefinitions = new RowDefinitionCollection
                                                           {
                                                               new RowDefinition
                                                                   {
                                                                       Height =
                                                                           new GridLength(1, GridUnitType.Star)
                                                                   }
                                                           },
                                      VerticalOptions = LayoutOptions.FillAndExpand,
                                      Padding = new Thickness
                                                {
                                                    Top = DeviceExtensions.DeviceValue(6)
                                                }
                                  };

            // Starts hidden and only appears through the IsWarningVisible binding. Its background
            // is Teal400 with luminosity set to 0.5.
            this._warningFrame = new Frame
                                     {
                                         Padding = 10,
                                         Margin = new Thickness
                                                      {
                                                          Bottom = DeviceExtensions.DeviceValue(10)
                                                      },
                                         CornerRadius = 10,
                                         BackgroundColor =
                                             AppResources.Colors.Teal400.WithLuminosity(0.5),
                                         Content = this._warningLabel,
                                         IsVisible = false
                                     };

            // The side padding is SidePadding, the same value subtracted twice in the landscape
            // image width, so the image fits between the paddings. Children appear in this order:
            // the warning, the title and description block, then the image grid.
            this._rootLayout = new StackLayout
                                   {
                                       Orientation = StackOrientation.Vertical,
                                       Padding = new Thickness(
                                           SidePadding,
                                           DeviceExtensions.DeviceValue(12)),
                                       Spacing = DeviceExtensions.DeviceValue(20),
                                       Children =
                                           {
                                               this._warningFrame,
                                               new StackLayout
                                                   {
                                                       Orientation =
                                                           StackOrientation.Vertical,
                                                       Children =
                                                           {
                                                               this._titleLabel,
                                                               this._descriptionLabel
                                                           }
                                                   },
                                               this._imageGrid
                                           }
                                   };
        }
    }
}
