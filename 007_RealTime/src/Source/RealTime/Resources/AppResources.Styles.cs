/*
 * Supplies ready-made label and button styles for the app's views. They are built on the Common
 * library's style types and colored from both this app's palette and the Common palette, aliased
 * as CommonColors. Every Styles property returns a newly built object, so a view can change the
 * style it receives without affecting another view's copy. Most sizes go through the DeviceValue,
 * OnDevice or OnPlatform extensions rather than being plain numbers. The LabelStyle subclasses at
 * the end set their look in their constructors, and the matching Styles properties return new
 * instances of them.
 */
using Xamarin.Forms;
using Common.Resources;
using Common.Infrastructure.Extensions;
using OxyPlot;
using LabelStyle = Common.Resources.AppResources.LabelStyle;
using ButtonStyle = Common.Resources.AppResources.ButtonStyle;
using NavigationButtonStyle = Common.Resources.AppResources.NavigationButtonStyle;
using ExtendedButtonStyle = Common.Resources.AppResources.ExtendedButtonStyle;
using FontType = Common.Resources.AppResources.FontType;
using CommonColors = Common.Resources.AppResources.Colors;

namespace RealTime.Resources
{
    public static partial class AppResources
    {
        public static class Styles
        {
            /// <summary>
            /// These five return the subclasses defined at the end of the file, and each read runs
            /// the subclass constructor.
            /// </summary>
            public static MetricOptionLabelStyle MetricOptionLabelStyle => new MetricOptionLabelStyle();
            public static MetricOptionValueLabelStyle MetricOptionValueLabelStyle => new MetricOptionValueLabelStyle();
            public static HierarchyItemLabelStyle HierarchyItemLabelStyle => new HierarchyItemLabelStyle();
            public static HierarchyPathLabelStyle HierarchyPathLabelStyle => new HierarchyPathLabelStyle();
            public static HierarchyListHeaderLabelStyle HierarchyListHeaderLabelStyle => new HierarchyListHeaderLabelStyle();
            
            /// <summary>
            /// The three-double Color constructor takes components from 0 to 1, so 0.78 gives an
            /// opaque light gray of about 199 out of 255.
            /// </summary>
            public static LabelStyle NodeTitleLabelStyle => new LabelStyle
            {
                Text = new Color(0.78, 0.78, 0.78),
                Font = FontType.Bold,
                FontSize = 11.OnDevice(14)
            };
            
            public static LabelStyle NodeNameLabelStyle => new LabelStyle
            {
                Text = Color.White,
                FontSize = 16.OnDevice(20)
            };
            
            public static LabelStyle ExpandLabelStyle => new LabelStyle
            {
                Text = Color.White,
                FontSize = 12.OnDevice(16)
            };
            
            /// <summary>
            /// Declared as ButtonStyle but returns a NavigationButtonStyle, so callers see only the
            /// base members unless they cast.
            /// </summary>
            public static ButtonStyle CalculateButtonStyle
            {
                get
                {
                    // CornerRadius is set after the initializer through a ButtonStyle-typed
                    // reference, so it binds to the member as declared on ButtonStyle rather than
                    // to any same-named member on a subclass. ButtonMain and AllowButton do the
                    // same.
                    var style = new NavigationButtonStyle
                    {
                        Text = CommonColors.Navi900,
                        Background = CommonColors.Teal400
                    };
                    ((ButtonStyle)style).CornerRadius = 0;
                    return style;
                }
            }

            public static LabelStyle TaskListHeaderLabelStyle => new LabelStyle
            {
                Text = Color.White,
                FontSize = 16.OnDevice(20),
                Font = FontType.Bold
            };

            /// <summary>
            /// The float literals 10.5f and 13.5f keep the half-point sizes.
            /// </summary>
            public static LabelStyle RibbonLabelStyle => new LabelStyle
            {
                Text = Color.White,
                FontSize = 10.5f.OnDevice(13.5f)
            };

            public static LabelStyle DateLabelStyle => new LabelStyle
            {
                Text = Color.White,
                FontSize = 20.OnDevice(28)
            };

            public static LabelStyle DueTimeLabelStyle => new LabelStyle
            {
                Text = Color.White,
                Font = FontType.Bold,
                FontSize = 11.OnDevice(14)
            };

            public static LabelStyle OpenAppLabelStyle => new LabelStyle
            {
                FontSize = (float)15.DeviceValue(),
                Text = CommonColors.Teal300
            };
            
            public static LocationNameLabelStyle LocationNameLabelStyle => new LocationNameLabelStyle();
            
            public static ListViewItemLabelStyle ListViewItemLabelStyle => new ListViewItemLabelStyle();

            public static LabelStyle MetricLabelStyle => new LabelStyle
            {
                Text = Color.White,
                Font = FontType.Medium,
                FontSize = 15.OnDevice(20)
            };

            /// <summary>
            /// The size is built by chaining. 12f goes through OnPlatform with 10.5f, and that
            /// result goes through OnDevice&lt;float&gt; with 15, with the explicit type argument
            /// keeping the whole chain in float.
            /// </summary>
            public static LabelStyle ListViewHeaderLabelStyle => new LabelStyle
            {
                Text = AppResources.Colors.MetricsDetailsListHeaderLabelText,
                Font = FontType.Regular.OnDevice(FontType.Medium),
                FontSize = 12f.OnPlatform(10.5f).OnDevice<float>(15)
            };
            
            public static ExtendedButtonStyle ButtonMain
            {
                get
                {
                    // DisableTextColor equals Text and UseCustomDisableTextColor is true, so the
                    // disabled text color is given as the same Navi900 used when enabled.
                    var style = new ExtendedButtonStyle
                    {
                        Background = CommonColors.Teal400,
                        HeightRequest = 55.DeviceValue(),
                        Text = CommonColors.Navi900,
                        DisableTextColor = CommonColors.Navi900,
                        UseCustomDisableTextColor = true,
                        FontSize = (float)17.DeviceValue()
                    };
                    ((ButtonStyle)style).CornerRadius = 0;
                    return style;
                }
            }

            /// <summary>
            /// Differs from ButtonMain by adding a width request, bold and larger text, and corners
            /// of 7.DeviceValue(). Its height comes from OnDevice with 44 and 55 rather than
            /// 55.DeviceValue().
            /// </summary>
            public static ExtendedButtonStyle AllowButton
            {
                get
                {
                    var style = new ExtendedButtonStyle
                    {
                        Background = CommonColors.Teal400,
                        HeightRequest = 44.OnDevice(55),
                        WidthRequest = (double)250.DeviceValue(),
                        Text = CommonColors.Navi900,
                        DisableTextColor = CommonColors.Navi900,
                        UseCustomDisableTextColor = true,
                        Font = FontType.Bold,
                        FontSize = (float)19.OnDevice(22)
                    };
                    ((ButtonStyle)style).CornerRadius = 7.DeviceValue();
                    return style;
                }
            }

            public static LabelStyle EnableNotificationsLabelStyle => new LabelStyle
            {
                FontSize = (float)15.DeviceValue(),
                Text = Color.White
            };
            
            public static LabelStyle NotificationTypeNameLabelStyle => new LabelStyle
            {
                FontSize = (float)15.DeviceValue(),
                Text = Color.White
            };
            
            public static LabelStyle NotificationTypesGroupTitleLabelStyle => new LabelStyle
            {
                FontSize = (float)17.DeviceValue(),
                Text = Color.White,
                Font = FontType.Bold
            };
            
            /// <summary>
            /// Black text styles grouped together: a bold title at 24 and a message at 17, both
            /// sized through DeviceValue.
            /// </summary>
            public static class AllowPermissions
            {
                public static LabelStyle TitleStyle => new LabelStyle
                {
                    Text = Color.Black,
                    Font = FontType.Bold,
                    FontSize = (float)24.DeviceValue()
                };
                
                public static LabelStyle MessageStyle => new LabelStyle
                {
                    Text = Color.Black,
                    FontSize = (float)17.DeviceValue()
                };
            }
            
            /// <summary>
            /// Label presets named by color and size. The number in each name is the value given to
            /// DeviceValue, and Bold or Light in the name sets the font weight.
            /// </summary>
            public static class Labels
            {
                public static LabelStyle White12 => new LabelStyle
                {
                    Text = AppResources.Colors.Text.Primary,
                    FontSize = (float)12.DeviceValue(),
                };
                
                public static LabelStyle White12Bold => new LabelStyle
                {
                    Text = AppResources.Colors.Text.Primary,
                    FontSize = (float)12.DeviceValue(),
                    Font = FontType.Bold,
                };

                public static LabelStyle White14 => new LabelStyle
                {
                    Text = AppResources.Colors.Text.Primary,
                    FontSize = (float)14.DeviceValue(),
                };
                
                public static LabelStyle White15 => new LabelStyle
                {
                    Text = AppResources.Colors.Text.Primary,
                    FontSize = (float)15.DeviceValue(),
                };
                
                public static LabelStyle White15Light => new LabelStyle
                {
                    Text = AppResources.Colors.Text.Primary,
                    Font = FontType.Light,
                    FontSize = (float)15.DeviceValue(),
                };
                
                public static LabelStyle White17Bold => new LabelStyle
                {
                    Text = AppResources.Colors.Text.Primary,
                    FontSize = (float)17.DeviceValue(),
                    Font = FontType.Bold,
                };
                
                public static LabelStyle Gray17 => new LabelStyle
                {
                    Text = CommonColors.Gray900,
                    FontSize = (float)17.DeviceValue(),
                };
                
                public static LabelStyle Gray24 => new LabelStyle
                {
                    Text = CommonColors.Gray900,
                    FontSize = (float)24.DeviceValue()
                };

                /// <summary>
                /// Gray15, Gray12 and Gray22 use Text.Secondary (200 gray). The SecondGray styles
                /// use the darker Text.Gray (153), and Gray17 and Gray24 use the Common library's
                /// Gray900 instead.
                /// </summary>
                public static LabelStyle Gray15 => new LabelStyle
                {
                    Text = AppResources.Colors.Text.Secondary,
                    FontSize = (float)15.DeviceValue(),
                };
                
                public static LabelStyle SecondGray15 => new LabelStyle
                {
                    Text = AppResources.Colors.Text.Gray,
                    FontSize = (float)15.DeviceValue(),
                };
                
                public static LabelStyle Gray12 => new LabelStyle
                {
                    Text = AppResources.Colors.Text.Secondary,
                    FontSize = (float)12.DeviceValue()
                };

                public static LabelStyle Gray22 => new LabelStyle
                {
                    Text = AppResources.Colors.Text.Secondary,
                    FontSize = (float)22.DeviceValue()
                };
                
                public static LabelStyle SecondGray22 => new LabelStyle
                {
                    Text = AppResources.Colors.Text.Gray,
                    FontSize = (float)22.DeviceValue()
                };
                
                public static LabelStyle SelectDeselectSettings => new LabelStyle
                {
                    Text = CommonColors.Teal300,
                    FontSize = (float)15.DeviceValue()
                };
                
                /// <summary>
                /// Has the same color, size and weight as White12Bold. InactiveSmallBold differs
                /// only in using Text.Inactive.
                /// </summary>
                public static LabelStyle PrimarySmallBold => new LabelStyle
                {
                    Text = AppResources.Colors.Text.Primary,
                    FontSize = (float)12.DeviceValue(),
                    Font = FontType.Bold,
                };
                
                public static LabelStyle InactiveSmallBold => new LabelStyle
                {
                    Text = AppResources.Colors.Text.Inactive,
                    FontSize = (float)12.DeviceValue(),
                    Font = FontType.Bold,
                };
                
                /// <summary>
                /// The only entry in Labels sized through OnDevice (17 and 20) instead of
                /// DeviceValue.
                /// </summary>
                public static LabelStyle NavigationLabel => new LabelStyle
                {
                    Text = CommonColors.Teal300,
                    FontSize = (float)17.OnDevice(20)
                };
              }
        }

        /// <summary>
        /// Each subclass below sets the inherited LabelStyle members in its constructor, so a plain
        /// new gives the finished style.
        /// </summary>
        public class ListViewItemLabelStyle : LabelStyle
        {
            public ListViewItemLabelStyle()
            {
                Text = Colors.WhiteText;
                FontSize = 12.OnDevice(18);
            }
        }

        public class LocationNameLabelStyle : LabelStyle
        {
            public LocationNameLabelStyle()
            {
                Text = Colors.LocationNameText;
                FontSize = 15.OnDevice(20);
            }
        }

        public class MetricOptionLabelStyle : LabelStyle
        {
            public MetricOptionLabelStyle()
            {
                Text = Colors.WhiteText;
                Font = FontType.Medium;
                FontSize = 14.OnDevice(20);
            }
        }

        /// <summary>
        /// The MetricOptionLabelStyle constructor runs first and sets WhiteText, the Medium font
        /// and the size. This constructor then replaces the text color with LocationNameText and
        /// assigns the same 14/20 OnDevice size again, so only the color differs.
        /// </summary>
        public class MetricOptionValueLabelStyle : MetricOptionLabelStyle
        {
            public MetricOptionValueLabelStyle()
            {
                Text = Colors.LocationNameText;
                FontSize = 14.OnDevice(20);
            }
        }

        public class HierarchyItemLabelStyle : LabelStyle
        {
            public HierarchyItemLabelStyle()
            {
                Text = Colors.WhiteText;
                FontSize = 14.OnDevice(18);
            }
        }

        public class HierarchyPathLabelStyle : LabelStyle
        {
            public HierarchyPathLabelStyle()
            {
                Text = Color.Gray;
                FontSize = 11.OnDevice(16);
            }
        }

        /// <summary>
        /// Uses the same white text as HierarchyItemLabelStyle with the smaller 12/16 OnDevice
        /// size.
        /// </summary>
        public class HierarchyListHeaderLabelStyle : LabelStyle
        {
            public HierarchyListHeaderLabelStyle()
            {
                Text = Colors.WhiteText;
                FontSize = 12.OnDevice(16);
            }
        }
    }
}
