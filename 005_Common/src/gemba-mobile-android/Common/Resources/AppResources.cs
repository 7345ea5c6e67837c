/*
 * Central static catalog of colors, layout constants, string constants and style objects for
 * Xamarin.Forms views. The style classes form an inheritance tree rooted at DefaultStyle, whose
 * constructor sets transparent colors and the Regular font; each subclass constructor then
 * overrides some properties after its base constructor has run. Copy constructors clone an
 * existing style, and object initializers adjust individual fields afterwards. Styles members
 * declared with => build a new instance on each access, while static fields are created once, in
 * declaration order, and are shared by every consumer. Device-dependent sizes come from
 * DeviceExtensions helpers and from the BaseAppSettings safe area.
 */
using System;
using System.Collections.Generic;

using Common.Infrastructure.Extensions;
using Common.Infrastructure.AppState;
using Xamarin.Forms;

using static Common.Resources.AppResources.FontType;

namespace Common.Resources
{
    public static class AppResources
    {
        /// <summary>
        /// The plain static fields can be reassigned, but Color is a struct, so styles that were
        /// already built keep the value they copied; the =&gt; members are read fresh on every
        /// access.
        /// </summary>
        public static class Colors
        {
            public static Color Teal300 = Color.FromHex("#4FBFBD");
            public static Color Teal400 = Color.FromHex("#26B1AE");
            public static Color Teal900 = Color.FromHex("#007773");
            public static Color Navi300 = Color.FromHex("#4060B8");
            public static Color Navi600 = Color.FromHex("#132D74");
            public static Color Navi700 = Color.FromHex("#102663");
            public static Color Navi800 = Color.FromHex("#0F204F");
            public static Color Navi900 = Color.FromHex("#0E1A3B");
            public static Color Gray100 = Color.FromHex("#F2F2F2");
            public static Color Gray900 = Color.FromHex("#191919");
            /// <summary>
            /// The int overload takes each channel as 0–255, so alpha 120 gives about 47% opacity
            /// (120/255).
            /// </summary>
            public static Color ShadowTransparent = Color.FromRgba(81, 81, 81, 120);
            public static Color DarkGray = Color.FromRgb(128, 128, 128);
            public static Color LightBlueColor = Color.FromRgb(0, 200, 200);
            public static Color GrayAlphaBackground = Color.FromRgba(81, 81, 81, 150);
            public static Color GrayBackground = Color.FromRgb(225, 225, 225);
            public static Color ButtonBackground = Color.FromRgb(104, 141, 186);
            public static Color ListViewSeparatorBackground = Color.FromRgb(100, 122, 145);
            public static Color LoginUsernameLabelBackground = Color.FromRgb(250, 250, 250);
            public static Color LoginHintBackground = Color.FromRgb(89, 89, 89);
            public static Color CancelButtonBackground = Color.FromRgb(153, 153, 153);
            public static Color IOSBottomSafeAreaBackground = Color.Black;

            public static Color LoginUsernameLabelText = Color.FromRgb(87, 87, 87);
            public static Color LoginRememberLabelText = Color.FromRgb(134, 134, 134);
            public static Color MasterLocationNameText = Color.FromRgb(3, 149, 209);
            public static Color HighlightColorText = Color.FromRgb(180, 215, 240);
            public static Color GrayText = Color.FromRgb(160, 160, 160);
            public static Color ReleaseNotesWarningLabelColor = Color.White;
            public static Color UsernameLabelBorder = Color.FromHex("#BCBCBC");
            public static Color LoginButtonBorder = Color.FromRgb(100, 189, 35);
            public static Color ReleaseNotesIndicator = Color.FromRgb(61, 79, 100);
            
            /// <summary>
            /// Secondary is read by Gray15 and Gray22 each time those styles are built.
            /// </summary>
            public static class Text
            {
                public static Color Primary => Color.White;
                public static Color Secondary => Color.FromRgb(200, 200, 200);
            }

            public static Color WebViewSeparatorColor => Color.FromRgb(210, 210, 210);

            public static Color SeparatorColor => Color.FromRgb(60, 80, 100);
            
            /// <summary>
            /// The 0.4 argument selects the double overload, where channels run from 0 to 1, so 1,
            /// 1, 1 are full-intensity channels at 40% alpha, not near-black.
            /// </summary>
            public static Color WhiteTransparent => Color.FromRgba(1, 1, 1, 0.4);
        }
        
        public static class Constants
        {
            /// <summary>
            /// Const values are compiled into each referencing assembly, so those assemblies must
            /// be rebuilt after a change.
            /// </summary>
            public const long CorporateLocationId = 1;
            public const double MaxTemperatureValueInCelsius = 537.77;
            public const double MinTemperatureValueInCelsius = -573.33;
            
            public static int HorizontalPadding => 16;
            public static int LandscapeDetailsArrowIconHeight => 14;
            public static int LandscapeDetailsArrowIconWidth => 9;
            public static int NavigationBarHeight => DeviceExtensions.DeviceValue(44);
            public static int CellHeight => DeviceExtensions.DeviceValue(44);
            public static int HeaderCellHeight => DeviceExtensions.OnDevice(30, 40);
            public static int NoResultFoundPaddingTop => 80;
            /// <summary>
            /// Re-evaluated on every access, so it reflects the current SafeArea: the first
            /// OnPlatform argument is 20 when the area is zero, otherwise its Top inset truncated
            /// to int; the second argument is 0.
            /// </summary>
            public static double StatusBarPadding => DeviceExtensions.OnPlatform(BaseAppSettings.Instance.SafeArea.IsZero() ? 20 : (int)BaseAppSettings.Instance.SafeArea.Top, 0);

            /// <summary>
            /// Unlike the =&gt; members, these fields are computed once, when Constants is first
            /// initialized, and later changes are not picked up.
            /// </summary>
            public static int SpacingBetweenLogoImageAndForm = DeviceExtensions.OnDevice(43, 80);
            public static int LoginFormWidth = DeviceExtensions.OnDevice(278, 355);
            public static int LoginFormHorizontalPadding = DeviceExtensions.OnDevice(14, 16);
            public static int CarouselPageFooterHeight = DeviceExtensions.OnDevice(44, 80);
            /// <summary>
            /// Always a zero-by-zero size.
            /// </summary>
            public static System.Drawing.Size CarouselHeaderImageSize => System.Drawing.Size.Empty;

            public static int DeviceHasTopSafeAreaThreshold = 30;

            public static class UrlNavigation
            {
                public const string CounterScheme = "ctcounter";
                public const string ImpactScheme = "ctimpact";
                public const string ReconcilerScheme = "ctreconciler";
                public const string ReconcilerScheme311 = "ctreconciler-3.1.1";
                public const string CounterHost = "counter";
                public const string ImpactHost = "impact";
                public const string ReconcilerHost = "reconciler";
            }
        }
        
        public static class Strings
        {
            public const string BackButton = "Back";
            public const string CancelButton = "Cancel";
            public const string ContinueButton = "Continue";
            public const string SaveButton = "Save";
            public const string DoneButton = "Done";
            public const string EditButton = "Edit";
            public const string AddButton = "Add";
            public const string OkButton = "OK";
            public const string YesButton = "Yes";
            public const string NoButton = "No";
            public const string CollapsedIconName = "icon_collapsed";
            public const string ExpandedIconName = "icon_expanded";
            public const string DegreeSign = "°";
            public const string PlusSign = "+";
            public const string NAText = "N/A";
            public const string MinutesText = "minute(s)";
            public const string HoursText = "hour(s)";
            public const string DaysText = "day(s)";
            public const string WarningTitle = "Warning";
            public const string ErrorTitle = "Error";

            public const string LoginPageName = "Login";
            public const string SsoWebPageName = "LoginWebView";
            public const string HostNamePageName = "HostName";
            public const string SelectLocationPageName = "SelectLocation";
            public const string ReleaseNotesPageName = "ReleaseNotes";
            public const string HomePageName = "Home";

            /// <summary>
            /// The separators are quoted, so they stay literal '/' and ':' whatever the current
            /// culture's date and time separators are.
            /// </summary>
            public const string ServerDateFormat = "MM'/'dd'/'yyyy";
            public const string ServerDateTimeFormat = "MM'/'dd'/'yyyy HH':'mm':'ss";
            public const string ServerDateTimeFormatWithMilliseconds = "MM'/'dd'/'yyyy HH':'mm':'ss'.'fff";
            
            public const string Http = "http";
            public const string Https = "https";
            public const string KeyboardDelete = "DEL";
            
            /// <summary>
            /// Readonly only fixes the reference; the array elements and the dictionary entries
            /// below can still be changed at runtime for every user.
            /// </summary>
            public static readonly string[] ImageFormats = { ".jpeg", ".jpg", ".png", ".gif" };
            
            /// <summary>
            /// Keyed by the Http and Https constants, each mapped to its scheme followed by "://".
            /// </summary>
            public static readonly Dictionary<string, string> Protocols = new Dictionary<string, string> 
            {
                { Http, "http://" }, 
                { Https, "https://" } 
            };
        }
        
        public static class Styles
        {
            /// <summary>
            /// Each access returns a new object, so a caller can change the result without
            /// affecting other views; Font stays Regular from the DefaultStyle constructor.
            /// </summary>
            public static LabelStyle Gray15 => new LabelStyle
            {
                Text = Colors.Text.Secondary, 
                FontSize = DeviceExtensions.DeviceValue(15),
            };
            
            public static LabelStyle Gray22 => new LabelStyle
            {
                Text = Colors.Text.Secondary,
                FontSize = DeviceExtensions.DeviceValue(22), 
            };

            public static LabelStyle MasterLabelStyle => new LabelStyle
            {
                Text = Color.White, 
                Font = Light, 
                FontSize = DeviceExtensions.DeviceValue(15),
            };

            /// <summary>
            /// The copy constructor clones a fresh MasterLabelStyle first, and then the initializer
            /// overrides only FontSize, so the result is white, Light and DeviceValue(13).
            /// </summary>
            public static LabelStyle MasterLocationLabelStyle => new LabelStyle(MasterLabelStyle)
            {
                FontSize = DeviceExtensions.DeviceValue(13),
            };

            public static LabelStyle MasterHeaderLabelStyle => new LabelStyle(MasterLabelStyle)
            {
                Font = Bold,
            };

            public static ButtonStyle LogoutButtonStyle => new ButtonStyle
            {
                Text = Color.White,
                Font = Light,
                FontSize = DeviceExtensions.DeviceValue(15),
            };

            public static LabelStyle SegmentedControlStyle => new LabelStyle
            {   
                Text = Colors.Teal400,
                FontSize = DeviceExtensions.OnDevice(13, 15),
                Font = Light,
            };

            public static LabelStyle ActionLabelStyle => new LabelStyle
            {
                Text = Color.White, 
                FontSize = DeviceExtensions.OnDevice(14, 19),
            };

            /// <summary>
            /// These fields are single shared instances, so changing a property on one changes it
            /// for every view that uses the style.
            /// </summary>
            public static ProgressBarLabelStyle ProgressBarLabelStyle = new ProgressBarLabelStyle();
            public static NavigationButtonStyle NavigationButtonStyle = new NavigationButtonStyle();
            public static PageTitleLabelStyle PageTitleLabelStyle = new PageTitleLabelStyle();
            public static ToastViewStyle ToastLabelStyle = new ToastViewStyle();
            public static ButtonStyle ButtonStyle = new ButtonStyle();
            public static ButtonStyle LabelButtonStyle = new ButtonStyle
            {
                Text = Colors.LightBlueColor,
                FontSize = DeviceExtensions.OnDevice(16, 20),
            };
            public static LoginButtonStyle LoginButton = new LoginButtonStyle();
            public static HostNameButtonStyle HostNameButton = new HostNameButtonStyle();
            public static CancelButtonStyle CancelButton = new CancelButtonStyle();
            public static ButtonStyle ReleaseNotesButtonStyle = new ButtonStyle
            {
                Text = Colors.Teal400,
                FontSize = DeviceExtensions.OnDevice(16, 20),
            };
            public static LabelStyle LabelStyle = new LabelStyle();
            public static LabelStyle PageSubTitleLabelStyle = new LabelStyle
            {
                FontSize = DeviceExtensions.OnDevice(11, 13),
                Text = Colors.WhiteTransparent,
            };
            public static LoginHeaderLabelStyle LoginHeaderLabel = new LoginHeaderLabelStyle();
            public static UsernameLabelStyle UsernameLabel = new UsernameLabelStyle();
            public static UsernameErrorLabelStyle UsernameErrorLabel = new UsernameErrorLabelStyle();
            public static PasswordErrorLabelStyle PasswordErrorLabel = new PasswordErrorLabelStyle();
            public static RememberLabelStyle RememberLabel = new RememberLabelStyle();
            public static FooterLabelStyle FooterLabel = new FooterLabelStyle();
            public static LabelStyle HintLabel = new LabelStyle
            {
                Text = Color.White,
                FontSize = DeviceExtensions.OnDevice(13, 16),
            };
            public static ButtonStyle HostNameHeaderLabel = new ButtonStyle
            {
                Font = Bold,
                Text = Color.Black,
                FontSize = DeviceExtensions.OnDevice(19, 22),
            };
            /// <summary>
            /// Relies on UsernameLabel being declared above, because static fields initialize in
            /// textual order; if this line came first, the copy constructor would get null and
            /// throw ArgumentNullException while the type initializes.
            /// </summary>
            public static LabelStyle HostNameHiddenInputLabel = new LabelStyle(UsernameLabel)
            {
                Background = Color.Transparent
            };
            /// <summary>
            /// Inherits UsernameLabel's size, border and placeholder color through
            /// HostNameHiddenInputLabel, including its transparent background, and replaces only
            /// the text color.
            /// </summary>
            public static LabelStyle HostNameInputLabel = new LabelStyle(HostNameHiddenInputLabel)
            {
                Text = Colors.GrayText
            };
            public static LabelStyle SsoLabel = new LabelStyle
            {
                Font = Bold,
                Text = Color.Black,
                FontSize = DeviceExtensions.OnDevice(19, 22),
            };
            public static LocationPageTitleLabelStyle LocationPageTitleLabel = new LocationPageTitleLabelStyle();
            public static SelectItemLabelStyle SelectItemLabel = new SelectItemLabelStyle();
            public static MasterLocationNameLabelStyle MasterLocationNameLabelStyle = new MasterLocationNameLabelStyle();
            /// <summary>
            /// Cloned from MasterLabelStyle, which is a =&gt; property, so it carries no ordering
            /// dependency; the result is Teal400, Bold and DeviceValue(15).
            /// </summary>
            public static LabelStyle MasterSelectedLabelStyle = new LabelStyle(MasterLabelStyle)
            {
                Text = Colors.Teal400,
                Font = Bold,
            };
            public static LabelStyle MasterLinkStyle = new LabelStyle(MasterLabelStyle)
            {
                FontSize = DeviceExtensions.DeviceValue(12),
            };
            public static LabelStyle ReleaseNotesWarning = new LabelStyle
            {
                Text = Colors.ReleaseNotesWarningLabelColor,
                FontSize = DeviceExtensions.OnDevice(13, 20),
                Font = Regular
            };
            public static LabelStyle ReleaseNotesTitle = new LabelStyle
            {
                Text = Color.White,
                FontSize = DeviceExtensions.DeviceValue(15),
                Font = Bold
            };
            public static LabelStyle ReleaseNotesDescription = new LabelStyle
            {
                Text = Color.White,
                FontSize = DeviceExtensions.OnDevice(13, 20),
                Font = Light
            };
            /// <summary>
            /// A fixed 17-point size, not passed through DeviceExtensions like most styles here;
            /// the same applies to WebViewDoneButton and the SSO error labels below.
            /// </summary>
            public static LabelStyle HostNameLabel = new LabelStyle
            {
                Text = Color.Black,
                FontSize = 17f,
            };

            // Web View Styles
            public static ButtonStyle WebViewDoneButton = new ButtonStyle
            {
                Text = Colors.Teal900,
                WidthRequest = 78,
                FontSize = 17f,
                BorderWidth = 0,
                Background = Color.Transparent
            };
            public static LabelStyle SsoWebViewErrorTitleLabel = new LabelStyle
            {
                Text = Colors.DarkGray,
                FontSize = 22
            };
            public static LabelStyle SsoWebViewErrorMessageLabel = new LabelStyle
            {
                Text = Colors.DarkGray,
                FontSize = 15
            };

            /// <summary>
            /// Reads CommonResources.SearchPlaceHolder once, when Styles initializes, so the
            /// placeholder text is captured at that moment.
            /// </summary>
            public static SearchBarStyle SearchBar = new SearchBarStyle();
        }

        /// <summary>
        /// Base of every style; HeightRequest and WidthRequest stay 0 unless a subclass or
        /// initializer sets them.
        /// </summary>
        public class DefaultStyle
        {
            public DefaultStyle()
            {
                Text = Color.Transparent;
                Font = Regular;
                FontSize = DeviceExtensions.OnDevice(12, 15);
                Background = Color.Transparent;
                BorderColor = Color.Transparent;
                ImagePath = string.Empty;
            }

            /// <summary>
            /// Copies all eight properties; every derived copy constructor calls this first, so a
            /// null argument throws here before any derived field is read.
            /// </summary>
            public DefaultStyle(DefaultStyle style)
            {
                if (style == null)
                    throw new ArgumentNullException(nameof(style));

                Background = style.Background;
                BorderColor = style.BorderColor;
                Font = style.Font;
                FontSize = style.FontSize;
                Text = style.Text;
                HeightRequest = style.HeightRequest;
                WidthRequest = style.WidthRequest;
                ImagePath = style.ImagePath;
            }

            public Color Background { get; set; }
            public Color Text { get; set; }
            public Color BorderColor { get; set; }
            public FontType Font { get; set; }
            public float FontSize { get; set; }
            public string ImagePath { get; set; }
            public double HeightRequest { get; set; }
            public double WidthRequest { get; set; }
        }
        
        /// <summary>
        /// Has no constructor of its own, so it starts with DefaultStyle's values and a
        /// CornerRadius and ShadowOffset of 0.
        /// </summary>
        public class FrameStyle : DefaultStyle
        {
            public float CornerRadius { get; set; }
            public float ShadowOffset { get; set; }
        }

        public class ButtonStyle : DefaultStyle
        {
            /// <summary>
            /// BorderWidth and CornerRadius start at -1, which is distinct from an explicit 0 such
            /// as the BorderWidth that WebViewDoneButton sets.
            /// </summary>
            public ButtonStyle()
            {
                BorderWidth = -1;
                CornerRadius = -1;
            }

            /// <summary>
            /// base(style) has already thrown on null by the time style.BorderWidth is read.
            /// </summary>
            public ButtonStyle(ButtonStyle style) : base(style)
            {
                BorderWidth = style.BorderWidth;
                CornerRadius = style.CornerRadius;
            }

            public double BorderWidth { get; set; }
            public int CornerRadius { get; set; }
        }

        public class ExtendedButtonStyle : ButtonStyle
        {
            public ExtendedButtonStyle()
            {
            }

            /// <summary>
            /// Copies the base fields and then the three fields of its own.
            /// </summary>
            public ExtendedButtonStyle(ExtendedButtonStyle style) : base(style)
            {
                if (style == null)
                    throw new ArgumentNullException(nameof(style));

                UseCustomDisableTextColor = style.UseCustomDisableTextColor;
                DisableTextColor = style.DisableTextColor;
                CustomCornerRadius = style.CustomCornerRadius;
            }

            public bool UseCustomDisableTextColor { get; set; }
            public Color DisableTextColor { get; set; }
            public double CustomCornerRadius { get; set; }
        }
        
        public class NavigationButtonStyle : ButtonStyle
        {
            public NavigationButtonStyle()
            {
                // Runs after ButtonStyle's constructor, so BorderWidth and CornerRadius stay -1.
                Text = Colors.Teal300;
                FontSize = DeviceExtensions.OnDevice(17, 20);
            }
        }
        
        public class LoginButtonStyle : ButtonStyle
        {
            /// <summary>
            /// Overrides the DefaultStyle font and size and adds a fixed-by-device height;
            /// HostNameButtonStyle and CancelButtonStyle build on these values.
            /// </summary>
            public LoginButtonStyle()
            {
                Background = Colors.Teal400;
                Text = Colors.Navi900;
                BorderColor = Colors.LoginButtonBorder;
                Font = Bold;
                FontSize = DeviceExtensions.OnDevice(19, 22);
                HeightRequest = DeviceExtensions.OnDevice(44, 55);
            }
        }
        
        public class HostNameButtonStyle : LoginButtonStyle
        {
            public HostNameButtonStyle()
            {
                // Integer division runs before the value is stored in the double: with the first
                // OnDevice values, (278 - 42 - 20) / 2 = 108; with the second, (355 - 48 - 20) / 2
                // = 143, since 143.5 is truncated.
                WidthRequest = (Constants.LoginFormWidth - (3 * Constants.LoginFormHorizontalPadding) - 20) / 2;
            }
        }
        
        public class CancelButtonStyle : HostNameButtonStyle
        {
            /// <summary>
            /// Constructors run from DefaultStyle down through LoginButtonStyle and
            /// HostNameButtonStyle, so this keeps the login font, height, border and computed width
            /// and changes only the background and text colors.
            /// </summary>
            public CancelButtonStyle()
            {
                Background = Colors.CancelButtonBackground;
                Text = Color.White;
            }
        }
        
        public class LabelStyle : DefaultStyle
        {
            public LabelStyle()
            {
            }

            /// <summary>
            /// Copies PlaceHolderColor on top of the DefaultStyle fields.
            /// </summary>
            public LabelStyle(LabelStyle style):base(style)
            {
                PlaceHolderColor = style.PlaceHolderColor;
            }

            public Color PlaceHolderColor { get; set; }
        }

        /// <summary>
        /// No constructor of its own, so DisableTextColor keeps the default Color value.
        /// </summary>
        public class PickerStyle : DefaultStyle
        {
            public Color DisableTextColor { get; set; }
        }
        
        public class ProgressBarLabelStyle : LabelStyle
        {
            /// <summary>
            /// FontSize 15 is fixed and overrides the device-dependent default.
            /// </summary>
            public ProgressBarLabelStyle()
            {
                Text = Color.White;
                FontSize = 15;
            }
        }
        
        public class PageTitleLabelStyle : LabelStyle
        {
            public PageTitleLabelStyle()
            {
                Text = Color.White;
                FontSize = DeviceExtensions.OnDevice(17, 23);
            }
        }
        
        /// <summary>
        /// CornerRadius is never set here, so it stays 0.
        /// </summary>
        public class ToastViewStyle : LabelStyle
        {
            public float CornerRadius { get; set; }

            public ToastViewStyle()
            {
                FontSize = DeviceExtensions.OnDevice(14, 17);
                // The int overload is used, so alpha 100 means about 39% opacity (100/255) over
                // black.
                Background = Color.FromRgba(0, 0, 0, 100);
                Text = Color.White;
            }
        }
        
        public class LoginHeaderLabelStyle : LabelStyle
        {
            public LoginHeaderLabelStyle()
            {
                Font = Bold;
                Text = Color.Black;
                FontSize = DeviceExtensions.OnDevice(19, 22);
            }
        }
        
        public class UsernameLabelStyle : LabelStyle
        {
            /// <summary>
            /// Also serves as the source that HostNameHiddenInputLabel and HostNameInputLabel copy
            /// through LabelStyle's copy constructor.
            /// </summary>
            public UsernameLabelStyle()
            {
                Background = Colors.LoginUsernameLabelBackground;
                Text = Colors.LoginUsernameLabelText;
                PlaceHolderColor = Colors.LoginRememberLabelText;
                BorderColor = Colors.UsernameLabelBorder;
                FontSize = DeviceExtensions.OnDevice(15, 17);
                HeightRequest = DeviceExtensions.OnDevice(40, 46);
            }
        }
        
        public class UsernameErrorLabelStyle : PasswordErrorLabelStyle
        {
            /// <summary>
            /// Runs after PasswordErrorLabelStyle's constructor, so FontSize already holds
            /// DeviceValue(8) and the height equals that font size.
            /// </summary>
            public UsernameErrorLabelStyle()
            {
                HeightRequest = FontSize;
            }
        }
        
        public class PasswordErrorLabelStyle : LabelStyle
        {
            public PasswordErrorLabelStyle()
            {
                Text = Color.Red;
                FontSize = DeviceExtensions.DeviceValue(8);
            }
        }
        
        public class RememberLabelStyle : LabelStyle
        {
            public RememberLabelStyle()
            {
                Text = Color.Black;
                FontSize = DeviceExtensions.OnDevice(13, 15);
            }
        }
        
        public class FooterLabelStyle : LabelStyle
        {
            public FooterLabelStyle()
            {
                Text = Colors.Gray900;
                FontSize = DeviceExtensions.OnDevice(8, 11);
            }
        }
        
        public class LocationPageTitleLabelStyle : PageTitleLabelStyle
        {
            /// <summary>
            /// Runs after PageTitleLabelStyle's constructor, keeping its white text and replacing
            /// only the size.
            /// </summary>
            public LocationPageTitleLabelStyle()
            {
                FontSize = DeviceExtensions.OnDevice(19, 22);
            }
        }
        
        public class SelectItemLabelStyle : LabelStyle
        {
            public SelectItemLabelStyle()
            {
                Text = Color.White;
                Font = Light;
                FontSize = DeviceExtensions.OnDevice(13, 20);
            }
        }

        public class MasterLocationNameLabelStyle : LabelStyle
        {
            public MasterLocationNameLabelStyle()
            {
                Text = Colors.MasterLocationNameText;
                Font = Light;
                FontSize = DeviceExtensions.DeviceValue(15);
            }
        }

        /// <summary>
        /// Margin is not set by the default constructor, so it keeps the default Thickness of zero.
        /// </summary>
        public class SearchBarStyle : LabelStyle
        {
            public string Placeholder { get; set; }
            public Color LayoutBackground { get; set; }
            public Color CancelButton { get; set; }
            public int CornerRadius { get; set; }
            public Thickness Margin { get; set; }

            public SearchBarStyle()
            {
                Text = Color.White;
                PlaceHolderColor = Color.FromRgb(193, 203, 212);
                Placeholder = CommonResources.SearchPlaceHolder;
                Background = Colors.Navi700;
                LayoutBackground = Colors.Navi900;
                CancelButton = Colors.Teal400;
                Font = Light;
                CornerRadius = 7;
                FontSize = 17;
            }

            /// <summary>
            /// Copies the label fields through the base constructor, then copies Placeholder,
            /// LayoutBackground, CancelButton and Margin.
            /// </summary>
            public SearchBarStyle(SearchBarStyle style) : base(style)
            {
                if (style == null)
                    throw new ArgumentNullException(nameof(style));

                Placeholder = style.Placeholder;
                LayoutBackground = style.LayoutBackground;
                CancelButton = style.CancelButton;
                Margin = style.Margin;
            }
        }

        /// <summary>
        /// Imported through using static at the top of the file, so Light, Bold and the other names
        /// appear unqualified; Light is the value 0 and therefore the default, which is why
        /// DefaultStyle sets Regular explicitly.
        /// </summary>
        public enum FontType
        {
            Light, Regular, Medium, Italic, Bold, CondensedBold
        }
    }
}
