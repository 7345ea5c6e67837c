// Stand-in for Android.Widget of Mono.Android: widgets hold what they are given; nothing is drawn.
using System;
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Runtime;
using Android.Text;
using Android.Util;
using Android.Views;
using Android.Views.InputMethods;

namespace Android.Widget
{
    public class TextView : View
    {
        public TextView(Context context) : base(context) { }
        public TextView(Context context, IAttributeSet attrs) : base(context) { }
        protected TextView(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer) { }

        public string Text { get; set; }
        public float TextSize { get; set; }
        public GravityFlags Gravity { get; set; }
        public Typeface Typeface { get; set; }
        public TextUtils.TruncateAt Ellipsize { get; set; }
        public TextPaint Paint { get; } = new TextPaint();
        public PaintFlags PaintFlags { get; set; }
        public new Text.Layout Layout { get; } = new Text.Layout();
        public int MaxLines { get; private set; }
        public int CompoundPaddingLeft { get; set; }
        public int CompoundPaddingRight { get; set; }
        public int CompoundDrawablePadding { get; set; }
        public Java.Lang.ICharSequence TextFormatted { get; set; }
        public ImeAction ImeOptions { get; set; }
        public InputTypes InputType { get; set; }
        public bool ShowSoftInputOnFocus { get; set; }
        public int SelectionStart { get; set; }
        public Drawable TextSelectHandle { get; set; }
        public Drawable TextSelectHandleLeft { get; set; }
        public Drawable TextSelectHandleRight { get; set; }

        Drawable[] _compoundDrawables = new Drawable[4];

        public void SetTextSize(ComplexUnitType unit, float size) => TextSize = size;
        /// <summary>
        /// Text and hint colours are ignored here, so nothing records them.
        /// </summary>
        public void SetTextColor(Color color) { }
        public void SetTextColor(ColorStateList colors) { }
        /// <summary>
        /// Sets only MaxLines, while Android's SetLines fixes both the minimum and maximum line
        /// count.
        /// </summary>
        public void SetLines(int lines) => MaxLines = lines;
        public void SetMaxLines(int maxLines) => MaxLines = maxLines;
        public void SetMaxHeight(int maxHeight) { }
        public void SetTypeface(Typeface typeface, TypefaceStyle style) => Typeface = typeface;
        public void SetCompoundDrawables(Drawable left, Drawable top, Drawable right, Drawable bottom) => _compoundDrawables = new[] { left, top, right, bottom };
        public Drawable[] GetCompoundDrawables() => _compoundDrawables;
        public void SetIncludeFontPadding(bool includePad) { }
        public void SetAllCaps(bool allCaps) { }
        public void SetHighlightColor(Color color) { }
        public void SetHintTextColor(Color color) { }
        public void SetTextCursorDrawable(int drawable) { }
    }

    public class EditText : TextView
    {
        public EditText(Context context) : base(context) { }
        public void SetSelection(int index) => SelectionStart = index;
    }

    public class Button : TextView
    {
        public Button(Context context) : base(context) { }
    }

    public class CompoundButton : Button
    {
        public CompoundButton(Context context) : base(context) { }

        public event EventHandler<CheckedChangeEventArgs> CheckedChange;

        bool _checked;

        /// <summary>
        /// The setter raises CheckedChange on every assignment, even when the value is unchanged,
        /// whereas Android notifies only on a real change.
        /// </summary>
        public bool Checked
        {
            get => _checked;
            set
            {
                _checked = value;
                CheckedChange?.Invoke(this, new CheckedChangeEventArgs(value));
            }
        }

        public ColorStateList ButtonTintList { get; set; }

        public class CheckedChangeEventArgs : EventArgs
        {
            public CheckedChangeEventArgs(bool isChecked) => IsChecked = isChecked;
            public bool IsChecked { get; }
        }
    }

    public class CheckBox : CompoundButton
    {
        public CheckBox(Context context) : base(context) { }
    }

    public class Switch : CompoundButton
    {
        public Switch(Context context) : base(context) { }
        public string TextOn { get; set; }
        public string TextOff { get; set; }
        public Drawable ThumbDrawable { get; set; }
        public Drawable TrackDrawable { get; set; }
    }

    public class ImageView : View
    {
        public ImageView(Context context) : base(context) { }
        public void SetImageResource(int resId) { }
        public void SetImageBitmap(Bitmap bitmap) { }
        public void SetColorFilter(Color color) { }
        public void SetScaleType(ScaleType scaleType) { }
        public void SetMaxHeight(int maxHeight) { }

        public class ScaleType : Java.Lang.Object
        {
            public static ScaleType FitCenter { get; } = new ScaleType();
        }
    }

    public class ImageButton : ImageView
    {
        public ImageButton(Context context) : base(context) { }
    }

    public class RelativeLayout : ViewGroup
    {
        public RelativeLayout(Context context) : base(context) { }
        public RelativeLayout(Context context, IAttributeSet attrs) : base(context) { }
        public RelativeLayout(Context context, IAttributeSet attrs, int defStyleAttr) : base(context) { }

        public new class LayoutParams : MarginLayoutParams
        {
            public LayoutParams(int width, int height) : base(width, height) { }
            /// <summary>
            /// Rules are discarded, so no relative positioning is recorded.
            /// </summary>
            public void AddRule(LayoutRules verb) { }
            public void AddRule(LayoutRules verb, int subject) { }
        }
    }

    public enum LayoutRules
    {
        Below = 3,
        AlignParentTop = 10,
        AlignParentBottom = 12,
        CenterHorizontal = 14,
        CenterVertical = 15
    }

    public class LinearLayout : ViewGroup
    {
        public LinearLayout(Context context) : base(context) { }
        public Orientation Orientation { get; set; }

        public new class LayoutParams : MarginLayoutParams
        {
            public LayoutParams(int width, int height) : base(width, height) { }
            /// <summary>
            /// The weight is ignored.
            /// </summary>
            public LayoutParams(int width, int height, float weight) : base(width, height) { }
        }
    }

    public enum Orientation
    {
        Horizontal = 0,
        Vertical = 1
    }

    public class FrameLayout : ViewGroup
    {
        public FrameLayout(Context context) : base(context) { }
        public FrameLayout(Context context, IAttributeSet attrs) : base(context) { }
        protected FrameLayout(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer) { }

        public new class LayoutParams : MarginLayoutParams
        {
            /// <summary>
            /// The gravity is ignored.
            /// </summary>
            public LayoutParams(int width, int height, GravityFlags gravity) : base(width, height) { }
        }
    }

    public class GridLayout : ViewGroup
    {
        public GridLayout(Context context) : base(context) { }
        public int ColumnCount { get; set; }
        public int RowCount { get; set; }
    }

    public class ProgressBar : View
    {
        public ProgressBar(Context context) : base(context) { }
        public bool Indeterminate { get; set; }
    }

    public class Space : View
    {
        public Space(Context context) : base(context) { }
    }

    public class MediaController : FrameLayout
    {
        public MediaController(Context context) : base(context) { }
        public MediaController(Context context, IAttributeSet attrs) : base(context) { }
        protected MediaController(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer) { }
        public virtual void SetAnchorView(View view) { }
        public virtual void Show(int timeout) { }
        public void Hide() { }
    }

    public class VideoView : View
    {
        public VideoView(Context context) : base(context) { }
        public int Duration { get; set; }
        public int CurrentPosition { get; private set; }
        public bool IsPlaying { get; private set; }
        public void SetMediaController(MediaController controller) { }
        public void SetOnPreparedListener(Media.MediaPlayer.IOnPreparedListener listener) { }
        public void SetOnErrorListener(Media.MediaPlayer.IOnErrorListener listener) { }
        public void SetVideoPath(string path) { }
        public void Start() => IsPlaying = true;
        public void Pause() => IsPlaying = false;
        public void StopPlayback() => IsPlaying = false;
        public void SeekTo(int msec) => CurrentPosition = msec;
    }

    public class Toast : Java.Lang.Object
    {
        readonly string _text;

        Toast(string text) => _text = text;
        /// <summary>
        /// The context and duration are ignored.
        /// </summary>
        public static Toast MakeText(Context context, string text, ToastLength duration) => new Toast(text);
        public void Show() => Xamarin.Forms.Internals.StandInDevice.Report("toast " + _text);
    }

    public enum ToastLength
    {
        Short = 0,
        Long = 1
    }

    public class AdapterView : ViewGroup
    {
        public AdapterView(Context context) : base(context) { }
        public event EventHandler<ItemLongClickEventArgs> ItemLongClick;
        public int FirstVisiblePosition { get; set; }
        public int LastVisiblePosition { get; set; }
        /// <summary>
        /// Returns the position itself rather than asking an adapter for the row id.
        /// </summary>
        public long GetItemIdAtPosition(int position) => position;

        public class ItemLongClickEventArgs : EventArgs
        {
            public View View { get; set; }
            public int Position { get; set; }
            public bool Handled { get; set; }
        }
    }

    public class AbsListView : AdapterView
    {
        public AbsListView(Context context) : base(context) { }
        public event EventHandler<ScrollEventArgs> Scroll;
        /// <summary>
        /// Always returns -1, Android's invalid position, so no point ever maps to a row; Scroll is
        /// never raised either.
        /// </summary>
        public int PointToPosition(int x, int y) => -1;
        public void SmoothScrollBy(int distance, int duration) { }

        public class ScrollEventArgs : EventArgs
        {
            public int FirstVisibleItem { get; set; }
        }
    }

    public class ListView : AbsListView
    {
        public ListView(Context context) : base(context) { }
        public void SetSelectionFromTop(int position, int y) { }
    }

    public class SearchView : ViewGroup
    {
        public SearchView(Context context) : base(context) { }
        public void SetInputType(InputTypes type) { }
    }

    public class DatePicker : View
    {
        public DatePicker(Context context) : base(context) { }
        public long MinDate { get; set; }
        public long MaxDate { get; set; }
    }
}
