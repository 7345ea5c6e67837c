// Stand-in for Android.Graphics, Android.Graphics.Drawables(.Shapes), Android.Text(.Style) of Mono.Android:
// colours, paints and drawables hold their values; nothing is drawn.
using System;

namespace Android.Graphics
{
    public struct Color
    {
        public Color(int argb)
        {
            A = (byte)((argb >> 24) & 0xFF);
            R = (byte)((argb >> 16) & 0xFF);
            G = (byte)((argb >> 8) & 0xFF);
            B = (byte)(argb & 0xFF);
        }

        public Color(int r, int g, int b, int a)
        {
            R = (byte)r;
            G = (byte)g;
            B = (byte)b;
            A = (byte)a;
        }

        public byte A { get; }
        public byte R { get; }
        public byte G { get; }
        public byte B { get; }

        public static Color Transparent => new Color(0);
        public static Color Black => new Color(0, 0, 0, 255);
        public static Color White => new Color(255, 255, 255, 255);
        public static Color Gray => new Color(136, 136, 136, 255);
        public static Color LightGray => new Color(204, 204, 204, 255);
        public static Color LightBlue => new Color(173, 216, 230, 255);

        public static Color Argb(int a, int r, int g, int b) => new Color(r, g, b, a);

        public int ToArgb() => (A << 24) | (R << 16) | (G << 8) | B;

        public static implicit operator int(Color color) => color.ToArgb();
    }

    public class Bitmap : Java.Lang.Object
    {
    }

    public static class BitmapFactory
    {
        public static Bitmap DecodeResource(Content.Res.Resources resources, int id) => new Bitmap();
    }

    public class Canvas : Java.Lang.Object
    {
        public void DrawColor(Color color) { }
    }

    public class Paint : Java.Lang.Object
    {
        public Color Color { get; set; }
        public float StrokeWidth { get; set; }
        public Typeface Typeface { get; private set; }
        public void SetTypeface(Typeface typeface) => Typeface = typeface;

        /// <summary>Widths are not measured on the stand-in: a character counts as half the text size.</summary>
        public float MeasureText(string text) => (text?.Length ?? 0) * 7f;
    }

    [Flags]
    public enum PaintFlags
    {
        UnderlineText = 8
    }

    public class Typeface : Java.Lang.Object
    {
        public static Typeface Default { get; } = new Typeface();
        public static Typeface DefaultBold { get; } = new Typeface();
        /// <summary>
        /// Family and style are ignored: every typeface here is a new, featureless object, so
        /// Default, DefaultBold and any created one differ only by reference.
        /// </summary>
        public static Typeface Create(string familyName, TypefaceStyle style) => new Typeface();
    }

    public enum TypefaceStyle
    {
        Normal = 0,
        Bold = 1,
        Italic = 2,
        BoldItalic = 3
    }

    public class Point : Java.Lang.Object
    {
        public int X { get; private set; }
        public int Y { get; private set; }

        public void Set(int x, int y)
        {
            X = x;
            Y = y;
        }
    }

    public class Path : Java.Lang.Object
    {
        public void AddRect(float left, float top, float right, float bottom, Direction dir) { }

        public enum Direction
        {
            Cw,
            Ccw
        }
    }

    public class PorterDuff : Java.Lang.Object
    {
        public enum Mode
        {
            SrcAtop,
            SrcIn,
            Multiply
        }
    }

    public class ColorFilter : Java.Lang.Object
    {
    }

    public class BlendModeColorFilter : ColorFilter
    {
        public BlendModeColorFilter(int color, BlendMode mode) { }
    }

    public class BlendMode : Java.Lang.Object
    {
        public static BlendMode SrcIn { get; } = new BlendMode();
    }

    public class LightingColorFilter : ColorFilter
    {
        public LightingColorFilter(int mul, int add) { }
    }
}

namespace Android.Graphics.Drawables
{
    public class Drawable : Java.Lang.Object
    {
        /// <summary>
        /// Intrinsic sizes start at 0 and can be set here; a plain Android Drawable reports -1,
        /// meaning no intrinsic size.
        /// </summary>
        public int IntrinsicWidth { get; set; }
        public int IntrinsicHeight { get; set; }
        public int Alpha { get; set; } = 255;
        public ColorFilter ColorFilter { get; private set; }
        public void SetBounds(int left, int top, int right, int bottom) { }
        public void SetColorFilter(ColorFilter colorFilter) => ColorFilter = colorFilter;
        /// <summary>
        /// The colour and mode are dropped, leaving an empty filter; Android builds a
        /// PorterDuffColorFilter from them.
        /// </summary>
        public void SetColorFilter(Color color, PorterDuff.Mode mode) => ColorFilter = new ColorFilter();
        public void ClearColorFilter() => ColorFilter = null;
        public void InvalidateSelf() { }
    }

    public class GradientDrawable : Drawable
    {
        public int Color { get; private set; }
        public void SetColor(int argb) => Color = argb;
        public void SetStroke(int width, Graphics.Color color) { }
        public void SetCornerRadius(float radius) { }
        public void SetCornerRadii(float[] radii) { }
        public void SetShape(ShapeType shape) { }
    }

    public enum ShapeType
    {
        Rectangle,
        Oval
    }

    public class BitmapDrawable : Drawable
    {
        public BitmapDrawable(Bitmap bitmap) { }
        public BitmapDrawable(Content.Res.Resources resources, Bitmap bitmap) { }
    }

    public class InsetDrawable : Drawable
    {
        public InsetDrawable(Drawable drawable, int insetLeft, int insetTop, int insetRight, int insetBottom) { }
    }

    public class LayerDrawable : Drawable
    {
        readonly Drawable[] _layers;

        public LayerDrawable(Drawable[] layers) => _layers = layers;
        public Drawable GetDrawable(int index) => _layers[index];
        /// <summary>
        /// Always null here; Android returns the layer carrying that id.
        /// </summary>
        public Drawable FindDrawableByLayerId(int id) => null;
    }

    public class RippleDrawable : LayerDrawable
    {
        public RippleDrawable(Drawable[] layers) : base(layers) { }
    }

    public class ColorDrawable : Drawable
    {
        public ColorDrawable(Graphics.Color color) => Color = color;
        public Graphics.Color Color { get; }
    }

    public class ShapeDrawable : Drawable
    {
        public ShapeDrawable(Shapes.Shape shape) { }
        public Paint Paint { get; } = new Paint();
    }
}

namespace Android.Graphics.Drawables.Shapes
{
    public class Shape : Java.Lang.Object
    {
    }

    public class PathShape : Shape
    {
        public PathShape(Path path, float stdWidth, float stdHeight) { }
    }
}

namespace Android.Text
{
    [Flags]
    public enum InputTypes
    {
        ClassText = 1,
        ClassNumber = 2,
        NumberFlagSigned = 4096,
        NumberFlagDecimal = 8192
    }

    public class SpannableStringBuilder : Java.Lang.Object, Java.Lang.ICharSequence
    {
        readonly string _text;

        public SpannableStringBuilder(string text) => _text = text;
        /// <summary>
        /// Spans are dropped here; Android keeps them on the text.
        /// </summary>
        public void SetSpan(Java.Lang.Object what, int start, int end, SpanTypes flags) { }
        public override string ToString() => _text;
    }

    public enum SpanTypes
    {
        ExclusiveExclusive = 33
    }

    public class TextUtils : Java.Lang.Object
    {
        public class TruncateAt : Java.Lang.Object
        {
            public static TruncateAt End { get; } = new TruncateAt();
        }
    }

    public class Layout : Java.Lang.Object
    {
        public int LineCount { get; set; } = 1;
        /// <summary>
        /// Every line measures 0 wide here, and LineCount stays 1 unless set; Android derives both
        /// from the laid-out text.
        /// </summary>
        public float GetLineWidth(int line) => 0;
    }

    public class TextPaint : Graphics.Paint
    {
        public float TextSize { get; set; }
        public bool AntiAlias { get; set; }
    }
}

namespace Android.Text.Style
{
    public class BackgroundColorSpan : Java.Lang.Object
    {
        public BackgroundColorSpan(Graphics.Color color) { }
    }
}
