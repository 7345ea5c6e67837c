/*
 * Builds a card-style form for entering a host name, with a header, an error label, two
 * alternative inputs, a single sign-on switch and Save/Cancel buttons inside one frame. Initialize
 * creates the controls, BuildLayout nests them and makes the frame the view's content, ApplyStyles
 * styles them, and SetBindings wires them to HostNameFormViewModel. BuildLayout and ApplyStyles
 * both use the fields that Initialize fills, so Initialize must run first. The view model's
 * IsAdminMode decides which input is shown and which one gets focus, and a long tap on the header
 * runs the mode-change command. On tablets, orientation changes resize the card in code.
 */
using Common.Enums;
using Common.Infrastructure.Converters;
using Common.Infrastructure.Extensions;
using static Common.Resources.AppResources;
using Common.UI.Converters;
using Common.UI.CustomControls;
using Common.UI.Extensions;
using Common.UI.ViewModels.HostName;
using System;
using System.ComponentModel;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Common.UI.Views.HostName
{
    public class HostNameForm : ModeledBaseView<HostNameFormViewModel>
    {
        /// <summary>
        /// Chains to HostNameForm(false), so this constructor creates no controls itself and only
        /// assigns a fresh HostNameFormViewModel.
        /// </summary>
        public HostNameForm() : this(false)
        {
            ViewModel = new HostNameFormViewModel();
        }

        private ExtendedButton _headerLabel;
        /// <summary>
        /// Shared by the Save and Cancel buttons and the frame so their corners match.
        /// </summary>
        private readonly int _buttonAndFrameCornerRadius = 7;
        private Label _hostErrorLabel;
        /// <summary>
        /// Sets horizontal padding only; on iOS the constructor replaces the left side before any
        /// control reads this value.
        /// </summary>
        private readonly Thickness _entryPadding = new Thickness(Constants.LoginFormHorizontalPadding, 0);
        private ExtendedEntry _hostNameEntry;
        private MaskedTextInput _maskedHostNameInput;
        private ExtendedButton _saveButton;
        private ExtendedButton _cancelButton;
        private StackLayout _buttonsStackLayout;
        private ExtendedFrame _hostNameFrame;
        private ExtendedLabel _ssoLabel;
        private ExtendedSwitch _ssoSwitch;
        private StackLayout _singleSignOnStackLayout;

        /// <summary>
        /// When isTemp is true, the controls are created, laid out and styled at once, but
        /// SetBindings is not called here, so that path leaves the view unwired to any view model
        /// and without the focus handler.
        /// </summary>
        public HostNameForm(bool isTemp)
        {
            // Field initializers run before this body, so the left padding is changed before
            // Initialize copies _entryPadding into the entry. Changing the Thickness struct in
            // place is allowed because readonly fields can be written inside a constructor.
            if (Xamarin.Forms.Device.RuntimePlatform == Device.iOS)
            {
                _entryPadding.Left = 4.DeviceValue();
            }

            if (isTemp)
            {
                // Order matters: BuildLayout puts the fields created by Initialize into the frame,
                // and ApplyStyles then styles them.
                Initialize();
                BuildLayout();
                ApplyStyles();
            }
        }

        public override void Initialize()
        {
            base.Initialize();

            // A button is used as the header so that SetBindings can attach a long-tap command to
            // it.
            _headerLabel = new ExtendedButton
            {
                AutomationId = $"{GetType().Name}__headerLabel",
                Text = CommonResources.HostNameFormTitle,
                Padding = 0,
                HorizontalTextAlignment = TextAlignment.Start
            };

            _hostErrorLabel = new Label
            {
                AutomationId = $"{GetType().Name}__hostErrorLabel",
                HorizontalTextAlignment = TextAlignment.Start,
                VerticalTextAlignment = TextAlignment.End
            };

            // Free-text input shown only in admin mode. It starts hidden, and the IsAdminMode
            // binding later controls its visibility.
            _hostNameEntry = new ExtendedEntry
            {
                AutomationId = $"{GetType().Name}__hostNameEntry",
                BorderWidth = 1,
                BorderCornerRadius = 5f,
                Keyboard = Keyboard.Url,
                UseCustomPadding = true,
                Padding = _entryPadding,
                IsVisible = false
            };

            // Input for the non-admin mode. The user edits only the part between the fixed prefix
            // and postfix, which is bound two-way to HostNameCompany.
            _maskedHostNameInput = new MaskedTextInput
            {
                AutomationId = $"{GetType().Name}__maskedHostNameInput",
                Prefix = "https://",
                Postfix = ".tenant-host.example"
            };

            // Uses its own disabled text color, because IsSaveEnabled can disable this button.
            _saveButton = new ExtendedButton
            {
                UseCustomDisableTextColor = true,
                AutomationId = $"{GetType().Name}__saveButton",
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Text = CommonResources.HostNameSaveButton,
                CornerRadius = _buttonAndFrameCornerRadius,
                DisableTextColor = Colors.Navi900
            };

            _cancelButton = new ExtendedButton
            {
                AutomationId = $"{GetType().Name}__cancelButton",
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Text = CommonResources.HostNameCancelButton,
                CornerRadius = _buttonAndFrameCornerRadius
            };

            // OnDevice picks between a uniform padding based on the login-form constant and a 26
            // by 32 thickness.
            _hostNameFrame = new ExtendedFrame
            {
                AutomationId = $"{GetType().Name}__hostNameFrame",
                HasShadow = false,
                Padding = ((Thickness)Constants.LoginFormHorizontalPadding).OnDevice(new Thickness(26, 32)),
                CornerRadius = _buttonAndFrameCornerRadius
            };
            _ssoLabel = new ExtendedLabel
            {
                AutomationId = $"{GetType().Name}__ssoLabel",
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Text = Common.UI.Resources.SingleSignOnLabel,
                VerticalTextAlignment = TextAlignment.Center
            };
            _ssoSwitch = new ExtendedSwitch
            {
                AutomationId = $"{GetType().Name}__ssoSwitch"
            };

            // Puts the SSO label and switch on one row. The label fills the remaining width and
            // pushes the switch to the end.
            _singleSignOnStackLayout = new StackLayout
            {
                AutomationId = $"{GetType().Name}__singleSignOnStackLayout",
                Orientation = StackOrientation.Horizontal,
                Spacing = Constants.LoginFormHorizontalPadding,
                Padding = new Thickness(0, 0.OnDevice(8), 0, 13.OnDevice(23)),
                Children =
                {
                    _ssoLabel,
                    _ssoSwitch
                }
            };
        }

        public override void BuildLayout()
        {
            base.BuildLayout();

            // Stacks, from top to bottom: the header, then the error label with both inputs, then
            // the SSO row, then the buttons. The inner stack's top padding subtracts the error
            // label's requested height, so that label takes up part of the gap instead of adding
            // to it. _buttonsStackLayout is assigned inside the initializer so
            // OnOrientationChanged can change its spacing later.
            _hostNameFrame.Content = new StackLayout
            {
                Padding = 0,
                Spacing = 0,
                Children =
                {
                    _headerLabel,
                    new StackLayout
                    {
                        Padding = new Thickness (0, 13.OnDevice(22) - Styles.UsernameErrorLabel.HeightRequest, 0, 12.OnDevice(15)),
                        Spacing = 1,
                        Children =
                        {
                            _hostErrorLabel,
                            _hostNameEntry,
                            _maskedHostNameInput
                        }
                    },
                    _singleSignOnStackLayout,
                    (_buttonsStackLayout = new StackLayout
                    {
                        Orientation = StackOrientation.Horizontal,
                        HorizontalOptions = LayoutOptions.FillAndExpand,
                        Spacing = Constants.LoginFormHorizontalPadding,
                        Padding = 0,
                        Children =
                        {
                            _saveButton,
                            _cancelButton
                        }
                    })
                }
            };

            Content = _hostNameFrame;
            // Sets the card's default width. On tablets, OnOrientationChanged replaces it.
            WidthRequest = Constants.LoginFormWidth;
        }

        public override void ApplyStyles()
        {
            base.ApplyStyles();

            _headerLabel.SetStyle(Styles.HostNameHeaderLabel);
            // OnDevice chooses the header height: 24 or 28.
            _headerLabel.HeightRequest = 24.OnDevice(28);

            _hostErrorLabel.SetStyle(Styles.UsernameErrorLabel);

            _hostNameEntry.SetStyle(Styles.UsernameLabel);

            _saveButton.SetStyle(Styles.HostNameButton);
            _cancelButton.SetStyle(Styles.CancelButton);

            // Makes the frame transparent so only its padding and corner radius shape the card.
            _hostNameFrame.BackgroundColor = Color.Transparent;
            _ssoLabel.SetStyle(Styles.SsoLabel);
            _ssoSwitch.OnTintColor = Colors.Teal400;
        }

        public override void SetBindings()
        {
            base.SetBindings();

            _hostErrorLabel.SetBinding(Label.TextProperty, nameof(HostNameFormViewModel.HostNameError));

            // Two-way, so text typed in admin mode goes back to HostName.
            _hostNameEntry.SetBinding(Entry.TextProperty, nameof(HostNameFormViewModel.HostName), BindingMode.TwoWay);
            _hostNameEntry.SetBinding(Entry.PlaceholderProperty, nameof(HostNameFormViewModel.HostNamePlaceholder));
            // The same IsAdminMode value, inverted for the masked input below, keeps exactly one
            // of the two inputs visible.
            _hostNameEntry.SetBinding(IsVisibleProperty, nameof(HostNameFormViewModel.IsAdminMode));

            _maskedHostNameInput.SetBinding(IsVisibleProperty, nameof(HostNameFormViewModel.IsAdminMode), converter: new InverseBooleanConverter());
            _maskedHostNameInput.SetBinding(MaskedTextInput.TextProperty, nameof(HostNameFormViewModel.HostNameCompany), BindingMode.TwoWay);
            _maskedHostNameInput.SetBinding(MaskedTextInput.PlaceholderProperty, nameof(HostNameFormViewModel.HostNameCompanyPlaceholder));

            _saveButton.SetBinding(Button.CommandProperty, nameof(HostNameFormViewModel.SaveCommand));
            _saveButton.SetBinding(IsEnabledProperty, nameof(HostNameFormViewModel.IsSaveEnabled));
            // DisableOpacityConverter turns IsSaveEnabled into the button's opacity, using the
            // values 1.0 and 0.6.
            _saveButton.SetBinding(OpacityProperty, nameof(HostNameFormViewModel.IsSaveEnabled), converter: new DisableOpacityConverter(1.0, 0.6));
            _cancelButton.SetBinding(Button.CommandProperty, nameof(HostNameFormViewModel.CancelCommand));

            // Assigned once rather than bound, so it keeps the command of the ViewModel that
            // exists at this moment.
            _headerLabel.LongTapCommand = ViewModel.ChangeModeCommand;

            // Binds through the literal path "IsSsoEnabled" on the binding context.
            _ssoSwitch.SetBinding(Switch.IsToggledProperty, "IsSsoEnabled");
            // This subscription is the only thing that calls the focus handler below.
            ViewModel.PropertyChanged += ViewModelPropertyChangedHandler;
        }

        public override void OnOrientationChanged(PageOrientations orientation)
        {
            base.OnOrientationChanged(orientation);

            // Only tablets are handled. Other idioms keep the sizes set in ApplyStyles.
            switch (Device.Idiom)
            {
                case TargetIdiom.Tablet:

                    double widthRequest;
                    if (orientation.IsPortrait())
                    {
                        WidthRequest = 278;
                        _hostNameFrame.Padding = new Thickness(14, 26);

                        _headerLabel.FontSize = 19;

                        _hostNameEntry.FontSize = 15;
                        _hostNameEntry.HeightRequest = 40;

                        // Makes the gap between the buttons equal the frame's left padding: 14 in
                        // portrait.
                        _buttonsStackLayout.Spacing = _hostNameFrame.Padding.Left;

                        _cancelButton.FontSize = 19;
                        _cancelButton.HeightRequest = 40;

                        _saveButton.FontSize = 19;
                        _saveButton.HeightRequest = 40;
                    }
                    else
                    {
                        WidthRequest = 222;
                        _hostNameFrame.Padding = new Thickness(11, 11);

                        _headerLabel.FontSize = 15;

                        _hostNameEntry.FontSize = 12;
                        _hostNameEntry.HeightRequest = 30;

                        _buttonsStackLayout.Spacing = _hostNameFrame.Padding.Left;
                        // Example: (222 - 3 * 11 - 16) / 2 = 173 / 2 = 86.5, so each button
                        // requests a width of 86.5.
                        widthRequest = (WidthRequest - 3 * _hostNameFrame.Padding.Left - 16) / 2;

                        _cancelButton.FontSize = 15;
                        _cancelButton.HeightRequest = 32;
                        // Only the landscape branch sets button widths. The portrait branch leaves
                        // WidthRequest unchanged.
                        _cancelButton.WidthRequest = widthRequest;

                        _saveButton.FontSize = 15;
                        _saveButton.HeightRequest = 32;
                        _saveButton.WidthRequest = widthRequest;
                    }
                    break;
            }
        }

        /// <summary>
        /// An async void event handler. It reacts only to IsAdminMode changes and ignores all other
        /// property notifications.
        /// </summary>
        private async void ViewModelPropertyChangedHandler(object sender, PropertyChangedEventArgs propertyChangedEventArgs)
        {
            if (propertyChangedEventArgs.PropertyName == nameof(HostNameFormViewModel.IsAdminMode))
            {
                // Waits 500 ms. ConfigureAwait(true) resumes on the context captured when the
                // event was raised, so Focus is called from that same context.
                await Task.Delay(500).ConfigureAwait(true);

                // Reads IsAdminMode again after the delay. If it toggles quickly, focus goes to
                // whichever input belongs to the mode current at that moment.
                if (ViewModel.IsAdminMode)
                {
                    _hostNameEntry.Focus();
                }
                else
                {
                    _maskedHostNameInput.Focus();
                }
            }
        }
    }
}
