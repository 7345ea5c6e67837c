// Stand-in for Xamarin.Forms: value types and enums (Color, Thickness, GridLength, Rectangle, Size, Point,
// LayoutOptions, Font, ...). Values are stored only.
using System;
using System.Globalization;

namespace Xamarin.Forms
{
    public struct Color : IEquatable<Color>
    {
        readonly bool _isDefault;

        public Color(double r, double g, double b) : this(r, g, b, 1)
        {
        }

        public Color(double r, double g, double b, double a)
        {
            R = Clamp(r);
            G = Clamp(g);
            B = Clamp(b);
            A = Clamp(a);
            _isDefault = false;
        }

        Color(bool isDefault)
        {
            R = G = B = A = -1;
            _isDefault = isDefault;
        }

        public double R { get; }
        public double G { get; }
        public double B { get; }
        public double A { get; }

        public bool IsDefault => _isDefault;

        public static Color Default => new Color(true);
        public static Color Accent => FromRgb(0x33, 0x99, 0xFF);
        public static Color White => new Color(1, 1, 1);
        public static Color Black => new Color(0, 0, 0);
        public static Color Transparent => new Color(1, 1, 1, 0);
        public static Color Gray => FromRgb(0x80, 0x80, 0x80);
        public static Color LightGray => FromRgb(0xD3, 0xD3, 0xD3);
        public static Color LightBlue => FromRgb(0xAD, 0xD8, 0xE6);
        public static Color Green => FromRgb(0, 0x80, 0);
        public static Color Red => FromRgb(0xFF, 0, 0);

        static double Clamp(double v) => v < 0 ? 0 : v > 1 ? 1 : v;

        public static Color FromRgb(int r, int g, int b) => FromRgba(r, g, b, 255);
        public static Color FromRgb(double r, double g, double b) => new Color(r, g, b);
        public static Color FromRgba(int r, int g, int b, int a) => new Color(r / 255d, g / 255d, b / 255d, a / 255d);
        public static Color FromRgba(double r, double g, double b, double a) => new Color(r, g, b, a);

        public static Color FromUint(uint argb)
            => FromRgba((int)((argb >> 16) & 0xff), (int)((argb >> 8) & 0xff), (int)(argb & 0xff), (int)(argb >> 24));

        /// <summary>
        /// Here uint.Parse runs before the length switch, so an empty string or one with non-hex
        /// characters throws, and a four-digit string falls through to Default; Xamarin.Forms
        /// returns Default for fewer than three characters and reads four digits as ARGB.
        /// </summary>
        public static Color FromHex(string hex)
        {
            hex = hex?.Trim().TrimStart('#') ?? string.Empty;
            uint v = uint.Parse(hex, NumberStyles.HexNumber, CultureInfo.InvariantCulture);
            switch (hex.Length)
            {
                case 3:
                    return FromRgb((int)((v >> 8) & 0xf) * 17, (int)((v >> 4) & 0xf) * 17, (int)(v & 0xf) * 17);
                case 6:
                    return FromUint(0xff000000 | v);
                case 8:
                    return FromUint(v);
                default:
                    return Default;
            }
        }

        public static Color FromHsla(double h, double s, double l, double a = 1)
        {
            double r = l, g = l, b = l;
            if (s != 0)
            {
                double q = l < .5 ? l * (1 + s) : l + s - l * s;
                double p = 2 * l - q;
                r = HueToRgb(p, q, h + 1d / 3);
                g = HueToRgb(p, q, h);
                b = HueToRgb(p, q, h - 1d / 3);
            }
            return new Color(r, g, b, a);
        }

        static double HueToRgb(double p, double q, double t)
        {
            if (t < 0) t += 1;
            if (t > 1) t -= 1;
            if (t < 1d / 6) return p + (q - p) * 6 * t;
            if (t < .5) return q;
            if (t < 2d / 3) return p + (q - p) * (2d / 3 - t) * 6;
            return p;
        }

        void ToHsl(out double h, out double s, out double l)
        {
            double max = Math.Max(R, Math.Max(G, B)), min = Math.Min(R, Math.Min(G, B));
            l = (max + min) / 2;
            if (max == min)
            {
                h = s = 0;
                return;
            }
            double d = max - min;
            s = l > .5 ? d / (2 - max - min) : d / (max + min);
            if (max == R) h = (G - B) / d + (G < B ? 6 : 0);
            else if (max == G) h = (B - R) / d + 2;
            else h = (R - G) / d + 4;
            h /= 6;
        }

        public Color MultiplyAlpha(double alpha) => new Color(R, G, B, A * alpha);

        public Color WithLuminosity(double luminosity)
        {
            ToHsl(out var h, out var s, out _);
            return FromHsla(h, s, luminosity, A);
        }

        public Color AddLuminosity(double delta)
        {
            ToHsl(out var h, out var s, out var l);
            return FromHsla(h, s, Clamp(l + delta), A);
        }

        public bool Equals(Color other) => _isDefault == other._isDefault && R == other.R && G == other.G && B == other.B && A == other.A;
        public override bool Equals(object obj) => obj is Color c && Equals(c);
        public override int GetHashCode() => HashCode.Combine(R, G, B, A, _isDefault);
        public static bool operator ==(Color a, Color b) => a.Equals(b);
        public static bool operator !=(Color a, Color b) => !a.Equals(b);

        /// <summary>
        /// Gives "Default" or an #AARRGGBB string, where Xamarin.Forms prints a bracketed list of
        /// A, R, G, B, Hue, Saturation and Luminosity.
        /// </summary>
        public override string ToString()
            => _isDefault ? "Default" : string.Format(CultureInfo.InvariantCulture, "#{0:X2}{1:X2}{2:X2}{3:X2}", (int)(A * 255), (int)(R * 255), (int)(G * 255), (int)(B * 255));
    }

    public struct Thickness : IEquatable<Thickness>
    {
        public Thickness(double uniformSize) : this(uniformSize, uniformSize, uniformSize, uniformSize)
        {
        }

        public Thickness(double horizontalSize, double verticalSize) : this(horizontalSize, verticalSize, horizontalSize, verticalSize)
        {
        }

        public Thickness(double left, double top, double right, double bottom)
        {
            Left = left;
            Top = top;
            Right = right;
            Bottom = bottom;
        }

        public double Left { get; set; }
        public double Top { get; set; }
        public double Right { get; set; }
        public double Bottom { get; set; }
        public double HorizontalThickness => Left + Right;
        public double VerticalThickness => Top + Bottom;

        public static implicit operator Thickness(double uniformSize) => new Thickness(uniformSize);
        public static implicit operator Thickness(Size size) => new Thickness(size.Width, size.Height);

        public bool Equals(Thickness other) => Left == other.Left && Top == other.Top && Right == other.Right && Bottom == other.Bottom;
        public override bool Equals(object obj) => obj is Thickness t && Equals(t);
        public override int GetHashCode() => HashCode.Combine(Left, Top, Right, Bottom);
        public static bool operator ==(Thickness a, Thickness b) => a.Equals(b);
        public static bool operator !=(Thickness a, Thickness b) => !a.Equals(b);
    }

    public enum GridUnitType { Absolute, Star, Auto }

    public struct GridLength
    {
        public GridLength(double value) : this(value, GridUnitType.Absolute)
        {
        }

        /// <summary>
        /// A negative or NaN value is stored as given in this stub, where Xamarin.Forms throws
        /// ArgumentException.
        /// </summary>
        public GridLength(double value, GridUnitType type)
        {
            Value = value;
            GridUnitType = type;
        }

        public double Value { get; }
        public GridUnitType GridUnitType { get; }

        public static GridLength Auto => new GridLength(1, GridUnitType.Auto);
        public static GridLength Star => new GridLength(1, GridUnitType.Star);

        public static implicit operator GridLength(double absoluteValue) => new GridLength(absoluteValue);
    }

    public struct Point
    {
        public Point(double x, double y)
        {
            X = x;
            Y = y;
        }

        public double X { get; set; }
        public double Y { get; set; }
        public static Point Zero => new Point();
    }

    public struct Size
    {
        /// <summary>
        /// A NaN width or height is stored as given here, where Xamarin.Forms throws
        /// ArgumentException.
        /// </summary>
        public Size(double width, double height)
        {
            Width = width;
            Height = height;
        }

        public double Width { get; set; }
        public double Height { get; set; }
        public bool IsZero => Width == 0 && Height == 0;
        public static Size Zero => new Size();
        public static bool operator ==(Size a, Size b) => a.Width == b.Width && a.Height == b.Height;
        public static bool operator !=(Size a, Size b) => !(a == b);
        public override bool Equals(object obj) => obj is Size s && s == this;
        public override int GetHashCode() => HashCode.Combine(Width, Height);
    }

    public struct SizeRequest
    {
        public SizeRequest(Size request, Size minimum)
        {
            Request = request;
            Minimum = minimum;
        }

        public SizeRequest(Size request) : this(request, request)
        {
        }

        public Size Request { get; set; }
        public Size Minimum { get; set; }
    }

    public struct Rectangle
    {
        public Rectangle(double x, double y, double width, double height)
        {
            X = x;
            Y = y;
            Width = width;
            Height = height;
        }

        public Rectangle(Point loc, Size sz) : this(loc.X, loc.Y, sz.Width, sz.Height)
        {
        }

        public double X { get; set; }
        public double Y { get; set; }
        public double Width { get; set; }
        public double Height { get; set; }
        public double Left => X;
        public double Top => Y;
        public double Right => X + Width;
        public double Bottom => Y + Height;
        public Point Location => new Point(X, Y);
        public Size Size => new Size(Width, Height);
        public Point Center => new Point(X + Width / 2, Y + Height / 2);
        public static Rectangle Zero => new Rectangle();
        public bool Contains(Point p) => p.X >= X && p.X <= Right && p.Y >= Y && p.Y <= Bottom;
    }

    public enum LayoutAlignment { Start, Center, End, Fill }

    public struct LayoutOptions
    {
        public LayoutOptions(LayoutAlignment alignment, bool expands)
        {
            Alignment = alignment;
            Expands = expands;
        }

        public LayoutAlignment Alignment { get; set; }
        public bool Expands { get; set; }

        public static readonly LayoutOptions Start = new LayoutOptions(LayoutAlignment.Start, false);
        public static readonly LayoutOptions Center = new LayoutOptions(LayoutAlignment.Center, false);
        public static readonly LayoutOptions End = new LayoutOptions(LayoutAlignment.End, false);
        public static readonly LayoutOptions Fill = new LayoutOptions(LayoutAlignment.Fill, false);
        public static readonly LayoutOptions StartAndExpand = new LayoutOptions(LayoutAlignment.Start, true);
        public static readonly LayoutOptions CenterAndExpand = new LayoutOptions(LayoutAlignment.Center, true);
        public static readonly LayoutOptions EndAndExpand = new LayoutOptions(LayoutAlignment.End, true);
        public static readonly LayoutOptions FillAndExpand = new LayoutOptions(LayoutAlignment.Fill, true);
    }

    [Flags]
    public enum FontAttributes { None = 0, Bold = 1, Italic = 2 }

    public enum NamedSize { Default, Micro, Small, Medium, Large, Body, Header, Title, Subtitle, Caption }

    public struct Font
    {
        public string FontFamily { get; private set; }
        public double FontSize { get; private set; }
        public FontAttributes FontAttributes { get; private set; }
        public bool IsDefault => FontFamily == null && FontSize == 0 && FontAttributes == FontAttributes.None;

        public static Font Default => default(Font);

        public static Font SystemFontOfSize(double size) => new Font { FontSize = size };
        public static Font SystemFontOfSize(double size, FontAttributes attributes) => new Font { FontSize = size, FontAttributes = attributes };
        public static Font OfSize(string name, double size) => new Font { FontFamily = name, FontSize = size };
        public Font WithAttributes(FontAttributes attributes) => new Font { FontFamily = FontFamily, FontSize = FontSize, FontAttributes = attributes };

        public static bool operator ==(Font left, Font right) => left.FontFamily == right.FontFamily && left.FontSize == right.FontSize && left.FontAttributes == right.FontAttributes;
        public static bool operator !=(Font left, Font right) => !(left == right);
        public override bool Equals(object obj) => obj is Font other && this == other;
        public override int GetHashCode() => (FontFamily, FontSize, FontAttributes).GetHashCode();
    }

    public enum TextAlignment { Start, Center, End }
    public enum LineBreakMode { NoWrap, WordWrap, CharacterWrap, HeadTruncation, TailTruncation, MiddleTruncation }
    public enum StackOrientation { Vertical, Horizontal }
    public enum ScrollOrientation { Vertical, Horizontal, Both, Neither }
    public enum ScrollBarVisibility { Default, Always, Never }
    public enum ScrollToPosition { MakeVisible, Start, Center, End }
    [Flags]
    public enum MeasureFlags { None = 0, IncludeMargins = 1 }
    public enum TargetIdiom { Unsupported, Phone, Tablet, Desktop, TV, Watch }
    public enum Aspect { AspectFit, AspectFill, Fill }
    public enum SeparatorVisibility { Default, None }
    public enum ListViewCachingStrategy { RetainElement, RecycleElement, RecycleElementAndDataTemplate }
    public enum GestureStatus { Started, Running, Completed, Canceled }
    public enum ReturnType { Default, Done, Go, Next, Search, Send }
    public enum ClearButtonVisibility { Never, WhileEditing }

    public class Keyboard
    {
        readonly string _name;

        Keyboard(string name)
        {
            _name = name;
        }

        public static Keyboard Default { get; } = new Keyboard("Default");
        public static Keyboard Plain { get; } = new Keyboard("Plain");
        public static Keyboard Url { get; } = new Keyboard("Url");
        public static Keyboard Numeric { get; } = new Keyboard("Numeric");
        public static Keyboard Email { get; } = new Keyboard("Email");
        public static Keyboard Telephone { get; } = new Keyboard("Telephone");
        public static Keyboard Text { get; } = new Keyboard("Text");
        public static Keyboard Chat { get; } = new Keyboard("Chat");

        public override string ToString() => _name;
    }
}
