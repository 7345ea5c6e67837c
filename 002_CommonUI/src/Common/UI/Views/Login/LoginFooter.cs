using System;
using Common.Enums;
using Common.Infrastructure.Extensions;
using static Common.Resources.AppResources;
using Common.UI.CustomControls;
using Common.UI.ViewModels.Login;
using Xamarin.Forms;

namespace Common.UI.Views.Login
{
    public class LoginFooter : BaseView
    {
        #region Fields

        /// <summary>
        /// Width and height of the host-name icon, in device-independent units.
        /// </summary>
        private const int HostNameIconSize = 25;

        private ExtendedLabel _copyrightLabel;
        private ExtendedLabel _companyLabel;
        private ExtendedLabel _allRightsLabel;
        private ExtendedLabel _versionLabel;
        private TapGestureRecognizer _hostNameTap;
        private Image _hostNameImage;
        private Grid _grid;

        #endregion

        public override void Initialize()
        {
            base.Initialize();

            _grid = new Grid
            {
                RowSpacing = 0,
                ColumnSpacing = 0,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };

            _copyrightLabel = new ExtendedLabel
            {
                Text = $"{CommonResources.AllRightsReservedSign} ",
                Style = Styles.FooterLabel
            };

            // The year is read once here, so it stays at the value it had when Initialize ran.
            _companyLabel = new ExtendedLabel
            {
                AutomationId = string.Concat(GetType().Name, "__companyLabel"),
                Text = $"{DateTime.Now.Year} {CommonResources.Signature} ",
                Style = Styles.FooterLabel
            };

            _allRightsLabel = new ExtendedLabel
            {
                AutomationId = string.Concat(GetType().Name, "__allRightsLabel"),
                Text = $"{CommonResources.AllRightsReservedText}",
                Style = Styles.FooterLabel
            };

            // The field is declared as ExtendedLabel but holds a VersionLabel, and no text is set
            // here, so its content comes from VersionLabel itself.
            _versionLabel = new VersionLabel
            {
                AutomationId = string.Concat(GetType().Name, "__versionLabel"),
                Style = Styles.FooterLabel
            };

            // Created without a command. SetBindings binds its Command later, and BuildLayout
            // attaches it to the ContentView that wraps the icon, so a tap anywhere on that
            // wrapper fires it.
            _hostNameTap = new TapGestureRecognizer();

            _hostNameImage = new Image
            {
                AutomationId = string.Concat(GetType().Name, "__hostNameImage"),
                WidthRequest = HostNameIconSize,
                HeightRequest = HostNameIconSize
            };
        }
        public override void BuildLayout()
        {
            base.BuildLayout();

            // Fixes the footer at 45 units tall in both grid arrangements.
            HeightRequest = 45;

            // Fills _grid before it goes into the stack; the grid is the first child, so the
            // labels sit on the left and the icon follows them.
            BuildGridLayout();

            var stackLayout = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Spacing = 0,
                Padding = new Thickness
                {
                    Left = Constants.HorizontalPadding
                },
                Children =
                {
                    _grid,
                    new ContentView
                    {
                        VerticalOptions = LayoutOptions.Center,
                        Content = _hostNameImage,
                        GestureRecognizers =
                        {
                            _hostNameTap
                        },
                    },
                }
            };

            Content = stackLayout;
        }
        public override void OnOrientationChanged(PageOrientations orientation)
        {
            base.OnOrientationChanged(orientation);

            // Redoes the arrangement for the new orientation; BuildGridLayout replaces the
            // definitions and children instead of adding to them, so calling it repeatedly is
            // expected.
            BuildGridLayout();
        }
        public override void SetBindings()
        {
            base.SetBindings();

            // Binding paths are strings resolved against the footer's BindingContext; nameof only
            // keeps them in step with LoginViewModel's member names.
            _hostNameTap.SetBinding(TapGestureRecognizer.CommandProperty, nameof(LoginViewModel.OpenHostNamePageCommand));
            _hostNameImage.SetBinding(Image.SourceProperty, nameof(LoginViewModel.InfoLabelIcon));
        }
        private void BuildGridLayout()
        {
            // OnNarrowScreen receives two layouts and the value 500. The first layout puts the
            // all-rights text under the company text; the second puts all four labels in one row.
            DeviceExtensions.OnNarrowScreen(() =>
            {
                _grid.ColumnDefinitions = new ColumnDefinitionCollection
                {
                    new ColumnDefinition { Width = GridLength.Auto },
                    new ColumnDefinition { Width = GridLength.Star},
                    new ColumnDefinition { Width = GridLength.Auto }
                };

                _grid.RowDefinitions = new RowDefinitionCollection
                {
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Auto },
                };

                // Clearing first is needed because this runs again on each orientation change; it
                // makes each label end up in exactly one cell of the new arrangement.
                _grid.Children.Clear();
                // Narrow shape: row 0 holds the sign, company and version in columns 0, 1 and 2,
                // and the all-rights text goes to row 1 under the company text in the star column.
                _grid.Children.Add(_copyrightLabel, 0, 0);
                _grid.Children.Add(_companyLabel, 1, 0);
                _grid.Children.Add(_allRightsLabel, 1, 1);
                _grid.Children.Add(_versionLabel, 2, 0);

                // Uses a top margin of 2 instead of the 8 used in the single-row case, and a
                // bottom margin of HorizontalPadding minus 2.
                _hostNameImage.Margin = new Thickness(left: 8, top: 2, bottom: Constants.HorizontalPadding - 2, right: Constants.HorizontalPadding);
            },
            () =>
            {
                _grid.ColumnDefinitions = new ColumnDefinitionCollection
                {
                    new ColumnDefinition { Width = GridLength.Auto },
                    new ColumnDefinition { Width = GridLength.Auto },
                    new ColumnDefinition { Width = GridLength.Star},
                    new ColumnDefinition { Width = GridLength.Auto }
                };

                _grid.RowDefinitions = new RowDefinitionCollection
                {
                    new RowDefinition { Height = GridLength.Auto },
                };

                _grid.Children.Clear();
                // Wide shape: one row, four columns. Only column 2, the all-rights text, is
                // star-sized, so it takes the spare width while the other labels keep their
                // natural size.
                _grid.Children.Add(_copyrightLabel, 0, 0);
                _grid.Children.Add(_companyLabel, 1, 0);
                _grid.Children.Add(_allRightsLabel, 2, 0);
                _grid.Children.Add(_versionLabel, 3, 0);

                _hostNameImage.Margin = new Thickness(left: 8, top: 8, bottom: 8, right: Constants.HorizontalPadding);
            }, 500);
        }
    }
}
