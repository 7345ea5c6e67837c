/*
 * Defines the app's fixed palette as static properties: Xamarin.Forms colors for text, backgrounds
 * and twelve frame shades, plus OxyPlot colors for charts. Each expression-bodied property builds
 * its value again on every read. UserAvailableColors is the only stored value, and the static
 * constructor fills it once from the twelve frame-background properties. The nested Text class
 * groups the label text colors that the Styles part of AppResources reads.
 */
using System.Collections.Generic;
using Common.UI.CustomControls.ColorPicker.Models;
using Xamarin.Forms;
using Common.Resources;
using OxyPlot;

namespace RealTime.Resources
{
    public static partial class AppResources
    {
        public static class Colors
        {
            public static Color BlackText => Color.FromRgb(34, 34, 34);
            public static Color WhiteText => Color.White;
            public static Color MetricsDetailsListHeaderLabelText => Color.FromRgb(37, 76, 87);
            public static Color LocationNameText => Color.FromRgb(146, 148, 149);
            /// <summary>
            /// The integer overload is used, so the alpha of 150 is on the 0 to 255 scale, about
            /// 59% opacity (150 / 255 ≈ 0.59).
            /// </summary>
            public static Color GrayAlphaBackground => Color.FromRgba(81, 81, 81, 150);
            public static Color GrayBackground => Color.FromRgb(225, 225, 225);

            /// <summary>
            /// The twelve frame shades run around the color wheel from yellow back to yellow-green,
            /// in the same order as the order numbers they get in UserAvailableColors.
            /// </summary>
            public static Color YellowFrameBackground => Color.FromRgb(227, 209, 12);
            public static Color YellowOrangeFrameBackground => Color.FromRgb(252, 184, 21);
            public static Color OrangeFrameBackground => Color.FromRgb(247, 147, 31);
            public static Color RedOrangeFrameBackground => Color.FromRgb(243, 111, 36);
            public static Color RedFrameBackground => Color.FromRgb(236, 27, 59);
            public static Color PinkFrameBackground => Color.FromRgb(197, 69, 178);
            public static Color PurpleFrameBackground => Color.FromRgb(161, 106, 233);
            public static Color BlueFrameBackground => Color.FromRgb(21, 114, 217);
            public static Color LightBlueFrameBackground => Color.FromRgb(69, 175, 246);
            public static Color BlueGreenFrameBackground => Color.FromRgb(26, 171, 174);
            public static Color GreenFrameBackground => Color.FromRgb(43, 180, 76);
            public static Color YellowGreenFrameBackground => Color.FromRgb(164, 206, 58);

            public static Color RibbonBackground => Color.FromRgb(5, 25, 40);

            public static Color EnableNotificationsLabelBackground => Color.FromRgb(127, 127, 127);
            /// <summary>
            /// Keys 0 to 11 equal each entry's OrderNumber, so a stored order number finds its
            /// entry directly. Color is a struct, so each entry holds a copy of the frame color as
            /// read during type initialization.
            /// </summary>
            public static IDictionary<int, ExtendedColor> UserAvailableColors { get; }

            /// <summary>
            /// Runs once, before the first access to any static member of Colors, so the dictionary
            /// is filled by the time UserAvailableColors is read.
            /// </summary>
            static Colors()
            {
                UserAvailableColors = new Dictionary<int, ExtendedColor>
                {
                    {0, new ExtendedColor {OrderNumber = 0, ColorName = "Yellow", Color = YellowFrameBackground}},
                    {1, new ExtendedColor {OrderNumber = 1, ColorName = "Yellow-Orange", Color = YellowOrangeFrameBackground}},
                    {2, new ExtendedColor {OrderNumber = 2, ColorName = "Orange", Color = OrangeFrameBackground}},
                    {3, new ExtendedColor {OrderNumber = 3, ColorName = "Red-Orange", Color = RedOrangeFrameBackground}},
                    {4, new ExtendedColor {OrderNumber = 4, ColorName = "Red", Color = RedFrameBackground}},
                    {5, new ExtendedColor {OrderNumber = 5, ColorName = "Pink", Color = PinkFrameBackground}},
                    {6, new ExtendedColor {OrderNumber = 6, ColorName = "Purple", Color = PurpleFrameBackground}},
                    {7, new ExtendedColor {OrderNumber = 7, ColorName = "Blue", Color = BlueFrameBackground}},
                    {8, new ExtendedColor {OrderNumber = 8, ColorName = "Light blue", Color = LightBlueFrameBackground}},
                    {9, new ExtendedColor {OrderNumber = 9, ColorName = "Blue-Green", Color = BlueGreenFrameBackground}},
                    {10, new ExtendedColor {OrderNumber = 10, ColorName = "Green", Color = GreenFrameBackground}},
                    {11, new ExtendedColor {OrderNumber = 11, ColorName = "Yellow-Green", Color = YellowGreenFrameBackground}}
                };
            }

            /// <summary>
            /// Primary is the same white as WhiteText, while Secondary (200 gray) and Gray (153
            /// gray) give two dimmer levels.
            /// </summary>
            public static class Text
            {
                public static Color Primary => Color.White;
                public static Color Secondary => Color.FromRgb(200, 200, 200);
                public static Color Gray => Color.FromRgb(153, 153, 153);
                public static Color Inactive => Color.FromRgb(163, 175, 185);
            }
            
            /// <summary>
            /// OxyColor.FromArgb takes alpha first, so 255 makes each chart color fully opaque.
            /// </summary>
            public static OxyColor OxyAxis => OxyColor.FromArgb(255, 239, 199, 66);
            public static OxyColor OxyText => OxyColors.White;
            public static OxyColor OxyBarChartBorder => OxyColor.FromArgb(255, 175, 170, 167);
            public static OxyColor OxyBarChartBackground1 => OxyColor.FromArgb(255, 70, 93, 111);
            public static OxyColor OxyBarChartBackground2 => OxyColor.FromArgb(255, 29, 81, 124);
            /// <summary>
            /// The trailing 0.1 cannot convert to int, so the double overload is chosen and each 1
            /// means full intensity: this is white at 10% opacity, and WhiteTransparent is white at
            /// 30%.
            /// </summary>
            public static Color WhiteTransparentLight => Color.FromRgba(1, 1, 1, 0.1);
            public static Color WhiteTransparent => Color.FromRgba(1, 1, 1, 0.3);
        }
    }
}
