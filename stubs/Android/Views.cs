// Stand-in for Android.Views and Android.Views.InputMethods of Mono.Android: views and layout parameters hold
// what they are given; nothing is measured or drawn.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Runtime;
using Android.Util;

namespace Android.Views
{
    public interface IViewParent
    {
        IViewParent Parent { get; }

        void RequestDisallowInterceptTouchEvent(bool disallowIntercept);
    }

    public class View : Java.Lang.Object
    {
        public View(Context context)
        {
            Context = context;
        }

        public View(Context context, IAttributeSet attrs)
            : this(context)
        {
        }

        public View(Context context, IAttributeSet attrs, int defStyleAttr)
            : this(context)
        {
        }

        protected View(IntPtr handle, JniHandleOwnership transfer)
            : base(handle, transfer)
        {
        }

        public event EventHandler Click;
        public event EventHandler<LongClickEventArgs> LongClick;
        public event EventHandler<TouchEventArgs> Touch;
        public event EventHandler<DragEventArgs> Drag;

        public Context Context { get; }
        public Content.Res.Resources Resources => Context?.Resources ?? new Content.Res.Resources();
        public IViewParent Parent { get; internal set; }
        public ViewGroup.LayoutParams LayoutParameters { get; set; }
        public Drawable Background { get; set; }
        public ViewStates Visibility { get; set; }
        public float Alpha { get; set; } = 1;
        public bool Enabled { get; set; } = true;
        public bool Clickable { get; set; }
        public bool IsFocused { get; private set; }
        public bool VerticalScrollBarEnabled { get; set; }
        public string ContentDescription { get; set; }
        public int Id { get; set; }
        public int Width => Right - Left;
        public int Height => Bottom - Top;
        public int MeasuredWidth { get; private set; }
        public int MeasuredHeight { get; private set; }
        public int Left { get; private set; }
        public int Top { get; private set; }
        public int Right { get; private set; }
        public int Bottom { get; private set; }
        public int PaddingLeft { get; private set; }
        public int PaddingRight { get; private set; }
        public IBinder WindowToken { get; }
        public OverScrollMode OverScrollMode { get; set; }
        public TextAlignment TextAlignment { get; set; }
        public ImportantForAutofill ImportantForAutofill { get; set; }

        public void Layout(int l, int t, int r, int b)
        {
            Left = l;
            Top = t;
            Right = r;
            Bottom = b;
        }

        public void Measure(int widthMeasureSpec, int heightMeasureSpec) => OnMeasure(widthMeasureSpec, heightMeasureSpec);

        protected void SetMeasuredDimension(int measuredWidth, int measuredHeight)
        {
            MeasuredWidth = measuredWidth;
            MeasuredHeight = measuredHeight;
        }

        /// <summary>
        /// Only the left and right padding are kept; top and bottom are dropped, unlike Android,
        /// which stores all four.
        /// </summary>
        public void SetPadding(int left, int top, int right, int bottom)
        {
            PaddingLeft = left;
            PaddingRight = right;
        }

        public void SetBackgroundColor(Color color) => Background = new ColorDrawable(color);
        /// <summary>
        /// Clears the background instead of loading the drawable resource as Android does.
        /// </summary>
        public void SetBackgroundResource(int resid) => Background = null;
        public void SetBackground(Drawable background) => Background = background;
        public void BringToFront() { }
        public void Invalidate() { }
        /// <summary>
        /// Queues the action through Xamarin.Forms' main-thread dispatch rather than the view's own
        /// handler, and always returns true.
        /// </summary>
        public bool Post(Action action) { Xamarin.Forms.Device.BeginInvokeOnMainThread(action); return true; }
        /// <summary>
        /// Raises LongClick and returns true whatever the handlers set in Handled, whereas Android
        /// returns whether the long click was consumed.
        /// </summary>
        public bool PerformLongClick() { LongClick?.Invoke(this, new LongClickEventArgs()); return true; }
        /// <summary>
        /// Always succeeds, even for a view that is disabled or not focusable, where Android would
        /// return false.
        /// </summary>
        public bool RequestFocus() => IsFocused = true;
        public void ClearFocus() => IsFocused = false;
        /// <summary>
        /// Gives the view's own Left and Top, not offset by its parents or the window as on
        /// Android.
        /// </summary>
        public void GetLocationOnScreen(int[] location) { location[0] = Left; location[1] = Top; }
        public virtual View FindViewById(int id) => Id == id ? this : null;
        public T FindViewById<T>(int id) where T : View => FindViewById(id) as T;
        /// <summary>
        /// The listener is dropped, so OnTouch is never called.
        /// </summary>
        public void SetOnTouchListener(IOnTouchListener listener) { }
        public void SetFocusable(ViewFocusability focusable) { }
        /// <summary>
        /// Both return true without starting a drag, and no Drag events follow.
        /// </summary>
        public bool StartDrag(ClipData data, DragShadowBuilder shadowBuilder, Java.Lang.Object myLocalState, int flags) => true;
        public bool StartDragAndDrop(ClipData data, DragShadowBuilder shadowBuilder, Java.Lang.Object myLocalState, int flags) => true;

        public virtual View FocusSearch(View focused, FocusSearchDirection direction) => null;
        public virtual bool OnTouchEvent(MotionEvent e) => false;
        protected virtual void OnAttachedToWindow() { }
        protected virtual void OnDetachedFromWindow() { }
        /// <summary>
        /// Takes the size part of each spec whatever its mode, so an Unspecified spec of 0 measures
        /// as 0, while Android falls back to the suggested minimum size.
        /// </summary>
        protected virtual void OnMeasure(int widthMeasureSpec, int heightMeasureSpec) =>
            SetMeasuredDimension(MeasureSpec.GetSize(widthMeasureSpec), MeasureSpec.GetSize(heightMeasureSpec));
        protected virtual void OnSizeChanged(int w, int h, int oldw, int oldh) { }
        protected virtual void OnVisibilityChanged(View changedView, ViewStates visibility) { }
        protected virtual void OnFinishInflate() { }

        public class TouchEventArgs : EventArgs
        {
            public TouchEventArgs(MotionEvent e) => Event = e;
            public MotionEvent Event { get; }
            public bool Handled { get; set; }
        }

        public class LongClickEventArgs : EventArgs
        {
            public bool Handled { get; set; }
        }

        public class DragEventArgs : EventArgs
        {
            public DragEventArgs(DragEvent e) => Event = e;
            public DragEvent Event { get; }
            public bool Handled { get; set; }
        }

        public class DragShadowBuilder : Java.Lang.Object
        {
            public DragShadowBuilder(View view) => View = view;
            public View View { get; }
            public virtual void OnProvideShadowMetrics(Point outShadowSize, Point outShadowTouchPoint) { }
            public virtual void OnDrawShadow(Canvas canvas) { }
        }

        public interface IOnTouchListener
        {
            bool OnTouch(View v, MotionEvent e);
        }

        public static class MeasureSpec
        {
            public static MeasureSpecMode GetMode(int measureSpec) => (MeasureSpecMode)(measureSpec & unchecked((int)0xC0000000));
            public static int GetSize(int measureSpec) => measureSpec & 0x3FFFFFFF;
            public static int MakeMeasureSpec(int size, MeasureSpecMode mode) => (size & 0x3FFFFFFF) | (int)mode;
        }
    }

    public class ViewGroup : View, IViewParent
    {
        readonly List<View> _children = new List<View>();

        public ViewGroup(Context context) : base(context) { }
        public ViewGroup(Context context, IAttributeSet attrs) : base(context) { }
        public ViewGroup(Context context, IAttributeSet attrs, int defStyleAttr) : base(context) { }
        protected ViewGroup(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer) { }

        IViewParent IViewParent.Parent => Parent;
        public int ChildCount => _children.Count;

        public void AddView(View child) => AddView(child, child.LayoutParameters);

        public void AddView(View child, LayoutParams layoutParams)
        {
            // Stores the given parameters even when null; Android's AddView would generate default
            // layout parameters instead.
            child.LayoutParameters = layoutParams;
            child.Parent = this;
            _children.Add(child);
        }

        public void RemoveView(View view)
        {
            _children.Remove(view);
            view.Parent = null;
        }

        /// <summary>
        /// Unlike RemoveView, the removed children keep their Parent, while Android detaches them.
        /// </summary>
        public void RemoveAllViews() => _children.Clear();
        public void UpdateViewLayout(View view, LayoutParams layoutParams) => view.LayoutParameters = layoutParams;
        public View GetChildAt(int index) => index >= 0 && index < _children.Count ? _children[index] : null;
        public void RequestDisallowInterceptTouchEvent(bool disallowIntercept) { }

        public override View FindViewById(int id)
        {
            if (Id == id)
                return this;
            foreach (var child in _children)
                if (child.FindViewById(id) is View found)
                    return found;
            return null;
        }

        protected virtual void OnLayout(bool changed, int l, int t, int r, int b) { }

        public class LayoutParams : Java.Lang.Object
        {
            public const int MatchParent = -1;
            public const int WrapContent = -2;

            public LayoutParams(int width, int height)
            {
                Width = width;
                Height = height;
            }

            public int Width { get; set; }
            public int Height { get; set; }
        }

        public class MarginLayoutParams : LayoutParams
        {
            public MarginLayoutParams(int width, int height) : base(width, height) { }
            public int LeftMargin { get; set; }
            public int TopMargin { get; set; }
            public int RightMargin { get; set; }
            public int BottomMargin { get; set; }

            public void SetMargins(int left, int top, int right, int bottom)
            {
                LeftMargin = left;
                TopMargin = top;
                RightMargin = right;
                BottomMargin = bottom;
            }
        }
    }

    public class MotionEvent : Java.Lang.Object
    {
        public MotionEventActions Action { get; set; }
        public float X { get; set; }
        public float Y { get; set; }
        public float GetX() => X;
        public float GetY() => Y;
    }

    public enum MotionEventActions
    {
        Down = 0,
        Up = 1,
        Move = 2,
        Cancel = 3
    }

    public class DragEvent : Java.Lang.Object
    {
        public DragAction Action { get; set; }
        public Java.Lang.Object LocalState { get; set; }
        public float Y { get; set; }
        public float GetY() => Y;
    }

    public enum DragAction
    {
        Started = 1,
        Location = 2,
        Drop = 3,
        Ended = 4,
        Entered = 5,
        Exited = 6
    }

    public enum ViewStates
    {
        Visible = 0,
        Invisible = 4,
        Gone = 8
    }

    [Flags]
    public enum GravityFlags
    {
        Left = 3,
        Right = 5,
        CenterVertical = 16,
        CenterHorizontal = 1,
        Center = 17
    }

    public enum FocusSearchDirection
    {
        Backward = 1,
        Forward = 2,
        Left = 17,
        Up = 33,
        Right = 66,
        Down = 130
    }

    public class LayoutInflater : Java.Lang.Object
    {
        /// <summary>Layouts are not inflated on the stand-in: no view comes back.</summary>
        public View Inflate(int resource, ViewGroup root) => null;
    }

    public class Window : Java.Lang.Object
    {
        public SoftInput SoftInputMode { get; private set; }

        public View DecorView { get; } = new View(null);

        public void SetSoftInputMode(SoftInput mode) => SoftInputMode = mode;
    }

    [Flags]
    public enum SoftInput
    {
        StateHidden = 0x2,
        AdjustPan = 0x20
    }

    public enum OverScrollMode
    {
        Always,
        IfContentScrolls,
        Never
    }

    public enum ViewFocusability
    {
        NotFocusable = 0,
        Focusable = 1
    }

    public enum ImportantForAutofill
    {
        Auto = 0,
        Yes = 1,
        No = 2
    }

    public enum TextAlignment
    {
        Inherit = 0,
        Gravity = 1
    }

    public enum MeasureSpecMode
    {
        Unspecified = 0,
        Exactly = 0x40000000,
        AtMost = unchecked((int)0x80000000)
    }
}

namespace Android.Views.InputMethods
{
    public class InputMethodManager : Java.Lang.Object
    {
        public bool IsKeyboardShown { get; private set; }

        /// <summary>
        /// IsKeyboardShown exists only in this stub; the flags are ignored and showing always
        /// succeeds.
        /// </summary>
        public bool ShowSoftInput(View view, ShowFlags flags) => IsKeyboardShown = true;

        public bool HideSoftInputFromWindow(IBinder windowToken, HideSoftInputFlags flags)
        {
            IsKeyboardShown = false;
            return true;
        }
    }

    public enum ShowFlags
    {
        Implicit = 1,
        Forced = 2
    }

    public enum HideSoftInputFlags
    {
        None = 0
    }

    [Flags]
    public enum ImeAction
    {
        Done = 6,
        FlagNoExtractUi = 0x10000000
    }

    public enum ImeFlags
    {
        NoExtractUi = 0x10000000
    }
}
