/*
 * A Xamarin.Forms login view bound to LoginFormViewModel. It shows username and password entries,
 * each with an error label, plus a remember-me switch and a login button, all inside a frame. The
 * frame sits in a RelativeLayout together with a hint icon and a hint frame. Initialize creates
 * the controls, BuildLayout arranges them, ApplyStyles styles them, and SetBindings ties them to
 * the view model's properties and commands. OnOrientationChanged resizes the form on phones. When
 * IsSsoEnabled is true, SetupContent replaces the whole form with a single SSO button.
 */
using System;
using Common.Enums;
using Common.Extensions;
using Common.Helpers;
using Common.Infrastructure.Converters;
using Common.Infrastructure.Extensions;
using static Common.Resources.AppResources;
using Common.UI.Converters;
using Common.UI.CustomContorls;
using Common.UI.CustomControls;
using Common.UI.ViewModels.Login;
using Common.UI.Extensions;
using Xamarin.Forms;
using AppResources = Common.Resources.AppResources;
using AppResourcesStyles = Common.Resources.AppResources.Styles;
using DeviceExtensions = Common.Infrastructure.Extensions.DeviceExtensions;

namespace Common.UI.Views.Login
{
    /// <summary>
    /// The generic argument fixes ViewModel as LoginFormViewModel, whose property names supply
    /// every binding path used in SetBindings.
    /// </summary>
    public class LoginForm : ModeledBaseView<LoginFormViewModel>
    {
        /// <summary>
        /// Both stack layouts are assigned inside BuildLayout and re-padded in
        /// OnOrientationChanged, so that method needs BuildLayout to have run first.
        /// </summary>
        private StackLayout _usernameStackLayout;
        private StackLayout _rememberMeStackLayout;
        private ExtendedLabel _loginLabel;

        private ExtendedLabel _usernameErrorLabel;
        private ExtendedLabel _passwordErrorLabel;
        private ExtendedLabel _rememberMeLabel;

        private ExtendedEntry _usernameEntry;
        private ExtendedEntry _passwordEntry;

        private ExtendedSwitch _rememberMeSwitch;

        private ExtendedButton _loginButton;

        private ExtendedFrame _loginFrame;

        private RelativeLayout _contentLayout;

        private Image _hintImage;

        private HintFrame _hintFrame;

        /// <summary>
        /// Passing false means none of the build steps run during construction.
        /// </summary>
        public LoginForm() : this(false) { }

        /// <summary>
        /// Shared by the login button, the SSO button and the frame, so all three get the same
        /// rounding.
        /// </summary>
        private readonly int _buttonAndFrameCornerRadius = 7;

        /// <summary>
        /// Side length of the square hint icon; BuildLayout and OnOrientationChanged use it both
        /// for the icon's size and to pull its x position in from the right edge.
        /// </summary>
        private readonly int _hintIconSize = DeviceExtensions.OnDevice(22, 26);

        private readonly int _loginFormHorizontalPadding = 26;

        /// <summary>
        /// Used in BuildLayout as the hint icon's fixed y position inside the content layout.
        /// </summary>
        private readonly int _loginFormVerticalPadding = DeviceExtensions.OnDevice(27, 32);

        /// <summary>
        /// Field initializers run before the constructor body, so the iOS change below is already
        /// in place when Initialize hands this struct value to both entries.
        /// </summary>
        private readonly Thickness _entryPadding = new Thickness(AppResources.Constants.LoginFormHorizontalPadding, 0);

        public LoginForm(bool isTemp)
        {
            // Only the left inset changes on iOS, to a device-scaled 4; the right inset keeps the
            // shared constant.
            if (Device.RuntimePlatform == Device.iOS)
                _entryPadding.Left = DeviceExtensions.DeviceValue(4);

            // BuildLayout and ApplyStyles read the controls that Initialize creates, so this order
            // must hold; SetBindings is not called from here.
            if (isTemp)
            {
                Initialize();
                BuildLayout();
                ApplyStyles();
            }
        }

        private ExtendedButton _loginSsoButton;

        public LoginForm(bool isTemp, bool isSsoEnabled) : this(isTemp)
        {
        }

        /// <summary>
        /// Each change runs SetupContent with the new value, which swaps the view's Content; the
        /// default false keeps the login form shown.
        /// </summary>
        public static readonly BindableProperty IsSsoEnabledProperty =
            BindingHelper.Create<ExtendedListView, bool>(nameof(IsSsoEnabled), false, (bindable, oldValue, newValue) => ((LoginForm)bindable).SetupContent((bool)newValue));

        public bool IsSsoEnabled
        {
            get => (bool)GetValue(IsSsoEnabledProperty);
            set => SetValue(IsSsoEnabledProperty, value);
        }

        /// <summary>
        /// Creates every control but arranges none of them. AutomationIds are prefixed with the
        /// runtime type name, so a subclass gets its own ids.
        /// </summary>
        public override void Initialize()
        {
            base.Initialize();

            _loginLabel =
                new ExtendedLabel
                {
                    AutomationId = $"{GetType().Name}__loginLabel",
                    Text = CommonResources.LoginFormTitle
                };

            _usernameErrorLabel =
                new ExtendedLabel
                {
                    AutomationId = $"{GetType().Name}__usernameErrorLabel",
                    HorizontalTextAlignment = TextAlignment.Start,
                    VerticalTextAlignment = TextAlignment.End
                };

            _usernameEntry = new ExtendedEntry
            {
                AutomationId = $"{GetType().Name}__usernameEntry",
                Placeholder = CommonResources.UseranamePlaceholder,
                UseCustomPadding = true,
                Padding = _entryPadding,
                BorderWidth = 1,
                BorderCornerRadius = 5
            };

            _passwordErrorLabel =
                new ExtendedLabel
                {
                    AutomationId = $"{GetType().Name}__passwordErrorLabel",
                    HorizontalTextAlignment = TextAlignment.Start,
                    VerticalTextAlignment = TextAlignment.End
                };

            _passwordEntry = new ExtendedEntry
            {
                AutomationId = $"{GetType().Name}__passwordEntry",
                Placeholder = CommonResources.PasswordPlaceholder,
                IsPassword = true,
                UseCustomPadding = true,
                Padding = _entryPadding,
                BorderWidth = 1,
                BorderCornerRadius = 5
            };

            _rememberMeLabel =
                new ExtendedLabel
                {
                    AutomationId = $"{GetType().Name}__rememberMeLabel",
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    Text = CommonResources.RememberUsernameText
                };

            _rememberMeSwitch = new ExtendedSwitch
            {
                VerticalOptions = LayoutOptions.CenterAndExpand,
                Scale = DeviceExtensions.OnDevice(DeviceExtensions.OnPlatform(.875, 1), 1)
            };

            _loginButton =
                new ExtendedButton
                {
                    AutomationId = $"{GetType().Name}__loginButton",
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    CornerRadius = _buttonAndFrameCornerRadius,
                    Text = CommonResources.LoginButtonText
                };

            _loginFrame = new ExtendedFrame
            {
                AutomationId = $"{GetType().Name}__loginFrame",
                Padding = DeviceExtensions.OnDevice(AppResources.Constants.LoginFormHorizontalPadding,
                                                    new Thickness(26, 32)),
                HasShadow = false,
                CornerRadius = _buttonAndFrameCornerRadius
            };

            _hintImage =
                new Image
                {
                    AutomationId = $"{GetType().Name}__hintImage",
                    Aspect = Aspect.AspectFill,
                    Source = ImageSource.FromFile("info_login")
                };

            // Shares the regular button's text, and ApplyStyles gives it the same style, so the
            // two buttons differ only in the command they are bound to.
            _loginSsoButton =
                new ExtendedButton
                {
                    AutomationId = $"{GetType().Name}__loginSsoButton",
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions   = LayoutOptions.CenterAndExpand,
                    CornerRadius      = _buttonAndFrameCornerRadius,
                    Text              = CommonResources.LoginButtonText
                };

            _contentLayout = new RelativeLayout();

            // The hint frame is given the layout, the icon and the login frame it works with, and
            // it takes its text from the hint resource.
            _hintFrame = new HintFrame(_contentLayout, _hintImage, _loginFrame) { Text = Resources.LoginHint };
        }

        /// <summary>
        /// Removes focus from both entries; neither entry's text or binding changes.
        /// </summary>
        public void ResetFocus()
        {
            _usernameEntry.Unfocus();
            _passwordEntry.Unfocus();
        }

        public override void BuildLayout()
        {
            base.BuildLayout();

            // On the platform that gets -3, this negative offset pulls the remember-me row outward
            // by 3 on the sides and cuts its vertical padding by 3.
            var entryHorizObscuringOffsets =
                DeviceExtensions.OnPlatform(-3, 0).OnDevice(0);

            _loginFrame.Content =
                new StackLayout
                {
                    Padding = new Thickness(0),
                    Spacing = 0,
                    Children =
                    {
                        _loginLabel,
                        (_usernameStackLayout =
                            new StackLayout
                            {
                                Padding = new Thickness(0,
                                                        13.OnDevice(22) - AppResourcesStyles.UsernameErrorLabel.HeightRequest, 0,
                                                        8.OnDevice(10)),
                                Spacing = 1,
                                Children =
                                {
                                    _usernameErrorLabel,
                                    _usernameEntry
                                }
                            }),
                        new StackLayout
                        {
                            Padding = new Thickness(0),
                            Spacing = 1,
                            Children =
                            {
                                _passwordErrorLabel,
                                _passwordEntry
                            }
                        },
                        (_rememberMeStackLayout =
                            new StackLayout
                            {
                                Orientation = StackOrientation.Horizontal,
                                HorizontalOptions = LayoutOptions.EndAndExpand,
                                Padding = new Thickness(entryHorizObscuringOffsets,
                                                        10.OnDevice(12) + entryHorizObscuringOffsets),
                                Spacing = 10,
                                Children =
                                {
                                    _rememberMeLabel,
                                    _rememberMeSwitch
                                }
                            }),
                        _loginButton
                    }
                };

            // Fixes the frame's width to LoginFormWidth; its height follows its content.
            _contentLayout
                .Children.Add(_loginFrame,
                              widthConstraint: Constraint.Constant(AppResources.Constants.LoginFormWidth));
            // Places the icon inside the frame's top-right padding. With a padding of 26 and a 26
            // icon, its left edge sits 52 units in from the frame's right edge.
            _contentLayout
                .Children.Add(_hintImage,
                              xConstraint: Constraint.Constant(AppResources.Constants.LoginFormWidth
                                                               - DeviceExtensions.OnDevice(
                                                                     Constants.LoginFormHorizontalPadding,
                                                                     _loginFormHorizontalPadding) - _hintIconSize),
                              yConstraint: Constraint.Constant(_loginFormVerticalPadding),
                              widthConstraint: Constraint.Constant(_hintIconSize),
                              heightConstraint: Constraint.Constant(_hintIconSize));
            // The hint frame is added with a bounds expression that always returns an empty
            // rectangle at the origin.
            _contentLayout
                .Children.Add(_hintFrame, () => default(Rectangle));

            Content = _contentLayout;

            // Matches the frame's width constraint, so the view requests exactly the width of the
            // form.
            WidthRequest = AppResources.Constants.LoginFormWidth;
        }

        public override void ApplyStyles()
        {
            base.ApplyStyles();

            _loginLabel.SetStyle(AppResources.Styles.LoginHeaderLabel);

            _usernameErrorLabel.SetStyle(AppResources.Styles.UsernameErrorLabel);
            // Both entries use the UsernameLabel style, so a change to that style affects the
            // username and password fields alike.
            _usernameEntry     .SetStyle(AppResources.Styles.UsernameLabel);
            _passwordErrorLabel.SetStyle(AppResources.Styles.PasswordErrorLabel);
            _passwordEntry     .SetStyle(AppResources.Styles.UsernameLabel);
            _rememberMeLabel   .SetStyle(AppResources.Styles.RememberLabel);

            _rememberMeSwitch.OnTintColor = AppResources.Colors.Teal400;
            
            _loginButton.SetStyle(AppResources.Styles.LoginButton);
            _loginSsoButton.SetStyle(AppResources.Styles.LoginButton);

            // Set after the base styling, so the frame itself stays transparent whatever
            // background it would otherwise get.
            _loginFrame.BackgroundColor   = Color.Transparent;
        }

        public override void SetBindings()
        {
            base.SetBindings();

            _usernameErrorLabel
                .SetBinding(Label.TextProperty,
                            nameof(ViewModel.UsernameError));
            _usernameEntry
                .SetBinding(ExtendedEntry.ImageSourceProperty,
                            nameof(ViewModel.UsernameIcon));
            // TwoWay, so typing updates ViewModel.Username and changes in the view model update
            // the entry; the password entry and the switch work the same way.
            _usernameEntry
                .SetBinding(Entry.TextProperty,
                            nameof(ViewModel.Username), BindingMode.TwoWay);
            _passwordErrorLabel
                .SetBinding(Label.TextProperty,
                            nameof(ViewModel.PasswordError));
            _passwordEntry
                .SetBinding(ExtendedEntry.ImageSourceProperty,
                            nameof(ViewModel.PasswordIcon));
            _passwordEntry
                .SetBinding(Entry.TextProperty,
                            nameof(ViewModel.Password), BindingMode.TwoWay);
            _rememberMeSwitch
                .SetBinding(Switch.IsToggledProperty,
                            nameof(ViewModel.RememberMe), BindingMode.TwoWay);
            _loginButton
                .SetBinding(Button.CommandProperty,
                            nameof(ViewModel.LoginCommand));
            // The button is disabled while IsLoading is true, which blocks a second login during a
            // running one.
            _loginButton
                .SetBinding(VisualElement.IsEnabledProperty,
                            nameof(ViewModel.IsLoading), converter: new InverseBooleanConverter());
            _loginButton
                .SetBinding(VisualElement.BackgroundColorProperty,
                            nameof(ViewModel.IsLoading), converter: new ButtonBackgroundConverter());
            
            // The binding path is on the binding context, so the view model's IsSsoEnabled drives
            // this property, and through its callback drives SetupContent.
            SetBinding(IsSsoEnabledProperty, new Binding(nameof(IsSsoEnabled)));
            _loginSsoButton
                .SetBinding(Button.CommandProperty,
                            nameof(ViewModel.LoginSsoCommand));

            // The Return key moves focus from username to password, and from password it triggers
            // the login.
            _usernameEntry.Completed += OnUsernameComplete;
            _passwordEntry.Completed += OnPasswordComplete;
        }

        public override void OnOrientationChanged(PageOrientations orientation)
        {
            base.OnOrientationChanged(orientation);

            // Only phones are adjusted; tablets keep the sizes set in BuildLayout and Initialize.
            if (Device.Idiom == TargetIdiom.Phone)
            {
                if (orientation.IsPortrait())
                {
                    _loginFrame.Padding = new Thickness(14, 26);

                    _loginLabel.FontSize           = 19;
                    _usernameEntry.FontSize = 15;
                    _usernameEntry.HeightRequest   = 40;
                    // Portrait uses the phone values from BuildLayout: 13 minus the error label
                    // height above the entry, and 8 below it.
                    _usernameStackLayout.Padding = new Thickness(0,
                                                                 13 - AppResourcesStyles.UsernameErrorLabel.HeightRequest, 0,
                                                                 8);
                    _passwordEntry.FontSize        = 15;
                    _passwordEntry.HeightRequest   = 40;
                    var entryHorizObscuringOffsets = DeviceExtensions.OnPlatform(-3.0, 0);
                    _rememberMeSwitch.Scale        = DeviceExtensions.OnPlatform(.875, 1);
                    _rememberMeStackLayout.Padding = new Thickness(entryHorizObscuringOffsets,
                                                                   10 + entryHorizObscuringOffsets);
                    _rememberMeStackLayout.Spacing = 10;
                    _loginButton.FontSize          = 19;
                    _loginButton.HeightRequest     = 44;
                }
                else
                {
                    _loginFrame.Padding = new Thickness(14, 11);

                    _loginLabel.FontSize           = 15;
                    _usernameEntry.FontSize = 12;
                    _usernameEntry.HeightRequest   = 30;
                    // Landscape tightens everything: 15 minus the label height above, only 4
                    // below, and 30-high entries, so the form fits the shorter screen.
                    _usernameStackLayout.Padding = new Thickness(0, 15 - AppResourcesStyles.UsernameErrorLabel.HeightRequest, 0, 4);
                    _passwordEntry.FontSize        = 12;
                    _passwordEntry.HeightRequest   = 30;
                    // A larger negative offset for the smaller landscape switch. On the platform
                    // that gets -7, the row uses -7 at the sides and 3 vertically.
                    var entryHorizObscuringOffsets = DeviceExtensions.OnPlatform(-7.0, 0);
                    _rememberMeSwitch.Scale        = DeviceExtensions.OnPlatform(.7, 1);
                    _rememberMeStackLayout.Padding = new Thickness(entryHorizObscuringOffsets,
                                                                   10 + entryHorizObscuringOffsets);
                    _rememberMeStackLayout.Spacing = 5;
                    _loginButton.FontSize          = 15;
                    _loginButton.HeightRequest     = 32;
                }
                // Replaces the fixed constraint from BuildLayout with one computed from the
                // frame's measured size. For a frame of width W with portrait padding (14, 26),
                // the icon goes to x = W - 14 - size and y = 26.
                RelativeLayout.SetBoundsConstraint(_hintImage,
                    BoundsConstraint.FromExpression(() => new Rectangle(this._loginFrame.Width - this._loginFrame.Padding.Right - ((double)this._hintIconSize),
                                                                        this._loginFrame.Padding.Top, ((double)this._hintIconSize), ((double)this._hintIconSize))));
                // Forces a new layout pass so the changed sizes and the new constraint take effect
                // at once.
                this._contentLayout.ForceLayout();
            }
        }

        public async void SetupContent(bool isSsoEnabled)
        {
            // On iOS the username entry is disabled while the content is swapped, so it cannot
            // take input or focus in the meantime.
            if (Device.RuntimePlatform == Device.iOS)
            {
                _usernameEntry.IsEnabled = false;
            }

            // The form layout is kept in its field, so switching back reuses the same controls
            // along with their bound values.
            Content = isSsoEnabled ? (View) _loginSsoButton : _contentLayout;

            if (Device.RuntimePlatform == Device.iOS)
            {
                // ConfigureAwait(true) resumes on the captured context, so IsEnabled is set back
                // on the thread that made the swap, after 100 ms.
                await System.Threading.Tasks.Task.Delay(100).ConfigureAwait(true);
                _usernameEntry.IsEnabled = true;
            }
        }

        private void OnUsernameComplete(object o, EventArgs e)
        {
            // Fired by the username entry's Completed event, this moves focus straight to the
            // password entry.
            _passwordEntry.Focus();
        }

        private void OnPasswordComplete(object o, EventArgs e)
        {
            // Runs the same command the login button is bound to; if the view model has no command
            // yet, the call is skipped.
            ViewModel.LoginCommand?.Execute(null);
        }
    }
}
