// Stand-in for Android.Media, Android.Webkit, Android.Animation and AndroidX widgets of Mono.Android: they hold
// what they are given; nothing plays, loads or animates.
using System;
using Android.Content;
using Android.Graphics.Drawables;
using Android.Views;

namespace Android.Media
{
    public class MediaPlayer : Java.Lang.Object
    {
        public bool Looping { get; set; }

        public interface IOnPreparedListener
        {
            void OnPrepared(MediaPlayer mp);
        }

        public interface IOnErrorListener
        {
            bool OnError(MediaPlayer mp, MediaError what, int extra);
        }
    }

    public enum MediaError
    {
        Unknown = 1,
        ServerDied = 100
    }

    public class MediaMetadataRetriever : Java.Lang.Object
    {
        public void SetDataSource(string path) { }
        public Graphics.Bitmap GetFrameAtTime(long timeUs) => new Graphics.Bitmap();
    }
}

namespace Android.Webkit
{
    public class WebView : ViewGroup
    {
        public WebView(Context context) : base(context) { }
        public WebSettings Settings { get; } = new WebSettings();
        public string Url { get; private set; }
        public void SetWebViewClient(WebViewClient client) { }
        public void StopLoading() { }
        /// <summary>
        /// The callback is never called here, while Android's WebView hands it the script's result.
        /// </summary>
        public void EvaluateJavascript(string script, IValueCallback resultCallback) { }
        public void LoadUrl(string url) => Url = url;
    }

    public class WebSettings : Java.Lang.Object
    {
        public bool JavaScriptEnabled { get; set; }
        public bool LoadWithOverviewMode { get; set; }
        public bool DomStorageEnabled { get; set; }
    }

    public class WebViewClient : Java.Lang.Object
    {
        public virtual WebResourceResponse ShouldInterceptRequest(WebView view, IWebResourceRequest request) => null;
        public virtual void OnReceivedError(WebView view, IWebResourceRequest request, WebResourceError error) { }
    }

    public interface IValueCallback
    {
        void OnReceiveValue(Java.Lang.Object value);
    }

    public interface IWebResourceRequest
    {
        Net.Uri Url { get; }
    }

    public class WebResourceResponse : Java.Lang.Object
    {
    }

    public class WebResourceError : Java.Lang.Object
    {
        public ClientError ErrorCode { get; set; }
    }

    public enum ClientError
    {
        Unknown = -1,
        HostLookup = -2,
        ProxyAuthentication = -5,
        Connect = -6,
        Timeout = -8
    }

    public class CookieManager : Java.Lang.Object
    {
        public static CookieManager Instance { get; } = new CookieManager();
        /// <summary>
        /// Android passes the callback whether any cookie was removed; this stub passes null.
        /// </summary>
        public void RemoveAllCookies(IValueCallback callback) => callback?.OnReceiveValue(null);
        public void Flush() { }
    }
}

namespace Android.Animation
{
    public class Animator : Java.Lang.Object
    {
        public event EventHandler AnimationStart;
        public event EventHandler AnimationEnd;

        /// <summary>Animations finish at once on the stand-in.</summary>
        public virtual void Start()
        {
            AnimationStart?.Invoke(this, EventArgs.Empty);
            AnimationEnd?.Invoke(this, EventArgs.Empty);
        }
    }

    public class ValueAnimator : Animator
    {
        float[] _values = new float[0];

        public event EventHandler<AnimatorUpdateEventArgs> Update;

        public Java.Lang.Object AnimatedValue { get; private set; }

        public static ValueAnimator OfFloat(params float[] values) => new ValueAnimator { _values = values };
        /// <summary>
        /// The duration is ignored here.
        /// </summary>
        public ValueAnimator SetDuration(long duration) => this;
        public void SetFloatValues(params float[] values) => _values = values;

        public override void Start()
        {
            if (_values.Length > 0)
            {
                // Only the last value is reported, in a single update, where Android steps through
                // the values over the duration.
                AnimatedValue = new Java.Lang.Float(_values[_values.Length - 1]);
                Update?.Invoke(this, new AnimatorUpdateEventArgs(this));
            }

            base.Start();
        }

        public class AnimatorUpdateEventArgs : EventArgs
        {
            public AnimatorUpdateEventArgs(ValueAnimator animation) => Animation = animation;
            public ValueAnimator Animation { get; }
        }
    }

    public class AnimatorSet : Animator
    {
        Animator[] _items = new Animator[0];

        public void PlaySequentially(params Animator[] items) => _items = items;

        public override void Start()
        {
            foreach (var item in _items)
                item.Start();
            base.Start();
        }
    }
}

namespace AndroidX.Core.Content
{
    public static class ContextCompat
    {
        /// <summary>
        /// This ignores the id and gives an empty drawable, where AndroidX loads the resource.
        /// </summary>
        public static Drawable GetDrawable(Context context, int id) => new Drawable();
    }
}

namespace AndroidX.Core.View
{
    public static class GravityCompat
    {
        public const int Start = 8388611;
    }
}

namespace AndroidX.DrawerLayout.Widget
{
    public class DrawerLayout : ViewGroup
    {
        public const int LockModeUnlocked = 0;
        public const int LockModeLockedOpen = 2;

        bool _open;

        public DrawerLayout(Context context) : base(context) { }
        public int LockMode { get; private set; }
        /// <summary>
        /// Nothing here opens the drawer, so this always gives false.
        /// </summary>
        public bool IsDrawerOpen(int gravity) => _open;
        public void CloseDrawer(int gravity) => _open = false;
        public void SetDrawerLockMode(int lockMode) => LockMode = lockMode;
    }
}

namespace AndroidX.SwipeRefreshLayout.Widget
{
    public class SwipeRefreshLayout : ViewGroup
    {
        public SwipeRefreshLayout(Context context) : base(context) { }
    }
}

namespace OxyPlot.Xamarin.Android
{
    /// <summary>Stand-in for OxyPlot.Xamarin.Android's plot view: it holds its model; nothing is drawn.</summary>
    public class PlotView : global::Android.Views.View
    {
        public PlotView(global::Android.Content.Context context) : base(context) { }

        public PlotModel Model { get; set; }
    }
}
