/*
 * Builds a menu panel listing applications: a title header, a separator, then one tappable row per
 * item of the collection set as this view's binding context. The item factory ignores its view
 * model and creates a fresh private row view. Each row's icon and name are chosen from the item's
 * ApplicationType by two nested converters. Tapping a row runs the item's Command. The constructor
 * creates the controls, binds them, then adds them in order.
 */
using System;

using Common.Enums;
using Common.Infrastructure.Extensions;
using static Common.Resources.AppResources;
using Common.UI.Converters;
using Common.UI.CustomControls;
using Common.UI.Views;

using Xamarin.Forms;

namespace RealTime.Views
{
    public class ApplicationsMasterView : StackLayout
    {
        #region Fields

        private readonly ExtendedLabel _header;
        private readonly TemplatedStackLayout _appsLayout;

        #endregion

        #region Constructors

        public ApplicationsMasterView()
        {
            // Zero spacing keeps header, separator and rows flush, so the separator views alone
            // divide them.
            Spacing = 0;

            // The height is status bar padding plus navigation bar height, and the text is aligned
            // to the bottom with a 2-unit bottom margin, so the title sits at the lower edge of
            // that band.
            _header = new ExtendedLabel
            {
                Margin = new Thickness(Constants.HorizontalPadding, 0) { Bottom = 2 },
                HeightRequest = RealTime.Resources.AppResources.Constants.StatusBarPadding + Constants.NavigationBarHeight,
                VerticalTextAlignment = TextAlignment.End,
                Text = MobileResources.AppsTitle,
                Style = Styles.MasterHeaderLabelStyle
            };

            // The separator factory is called for the gaps between rows, and WithLastSeparator is
            // set so one follows the final row too.
            _appsLayout = new TemplatedStackLayout(vm => new ApplicationItemView(), () => new SeparatorView(Colors.Navi300))
            {
                Spacing = 0,
                WithLastSeparator = true
            };

            SetBindings();
            BuildLayout();
        }

        #endregion

        #region Private methods

        private void SetBindings()
        {
            // The path "." binds ItemsSource to the binding context itself, so this view's context
            // must be the collection of application items, not an object holding it.
            _appsLayout.SetBinding(TemplatedStackLayout.ItemsSourceProperty, ".");
        }

        private void BuildLayout()
        {
            // Add order fixes the vertical order: header, one separator, then the rows.
            Children.Add(_header);
            Children.Add(new SeparatorView(Colors.Navi300));
            Children.Add(_appsLayout);
        }

        #endregion

        #region Private classes

        /// <summary>
        /// The other overrides use the controls created in Initialize, so Initialize must run
        /// before SetBindings and BuildLayout.
        /// </summary>
        private class ApplicationItemView : BaseView
        {
            private Image _image;
            private ExtendedLabel _label;
            private TapGestureRecognizer _tapGestureRecognizer;

            #region BaseView implementation

            public override void Initialize()
            {
                base.Initialize();

                _image = new Image
                {
                    HeightRequest = 50,
                    WidthRequest = 50,
                    VerticalOptions = LayoutOptions.Center
                };

                _label = new ExtendedLabel
                {
                    VerticalTextAlignment = TextAlignment.Center,
                    Style = RealTime.Resources.AppResources.Styles.Labels.White15Light
                };

                _tapGestureRecognizer = new TapGestureRecognizer();
                // The recognizer is attached to the row view itself, so a tap anywhere on the row
                // fires the Command bound in SetBindings.
                GestureRecognizers.Add(_tapGestureRecognizer);
            }

            public override void SetBindings()
            {
                base.SetBindings();
                // Image and label both bind ApplicationType, so the icon and name always describe
                // the same application; Counter, for example, yields the image source
                // "app_counter".
                _image.SetBinding(Image.SourceProperty, "ApplicationType", converter: new ApplicationIconConverter());
                _label.SetBinding(Label.TextProperty, "ApplicationType", converter: new ApplicationNameConverter());
                _tapGestureRecognizer.SetBinding(TapGestureRecognizer.CommandProperty, "Command");
            }

            public override void BuildLayout()
            {
                base.BuildLayout();

                var grid = new Grid
                {
                    VerticalOptions = LayoutOptions.Center,
                    Padding = new Thickness(Constants.HorizontalPadding, DeviceExtensions.OnDevice(12, 8))
                };

                // The Auto column fits the 50-wide image, and the Star column gives the label the
                // remaining width.
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
                // The fixed row height, 50 or 60 by platform, is at least the image's 50, so the
                // centred image is never clipped vertically.
                grid.RowDefinitions.Add(new RowDefinition { Height = DeviceExtensions.OnDevice(50, 60) });

                grid.Children.Add(_image, 0, 0);
                grid.Children.Add(_label, 1, 0);

                Content = grid;
            }

            public override void ApplyStyles()
            {
                base.ApplyStyles();
                BackgroundColor = Colors.Navi600;
            }

            #endregion

            #region Converters

            private class ApplicationIconConverter : BaseValueConverter<ApplicationType, ImageSource>
            {
                #region BaseValueConverter implementation

                /// <summary>
                /// Returning a string relies on Xamarin.Forms converting strings to a file-based
                /// ImageSource; any unlisted type yields null, which leaves the image empty.
                /// </summary>
                public override ImageSource Convert(ApplicationType value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
                {
                    switch (value)
                    {
                        case ApplicationType.Counter:
                            return "app_counter";

                        case ApplicationType.Reconciler:
                            return "app_reconciler";

                        default:
                            return null;
                    }
                }

                #endregion
            }

            private class ApplicationNameConverter : BaseValueConverter<ApplicationType, string>
            {
                #region BaseValueConverter implementation

                /// <summary>
                /// Unlisted types return null, so the label shows no text for them.
                /// </summary>
                public override string Convert(ApplicationType value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
                {
                    switch (value)
                    {
                        case ApplicationType.Counter:
                            return "Quavito Counter";

                        case ApplicationType.Reconciler:
                            return "Quavito Reconciler";

                        default:
                            return null;
                    }
                }

                #endregion
            }

            #endregion
        }

        #endregion
    }
}
