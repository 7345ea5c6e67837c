/*
 * Clears all WebView cookies and exposes completion as a task. The class passes itself as the
 * cookie manager's callback. The manager's OnReceiveValue call then completes the task created by
 * the latest ClearAllCookiesAsync.
 */
using System.Threading.Tasks;
using Android.Webkit;
using Common.UI.Interfaces;
[assembly: Xamarin.Forms.Dependency(typeof(Common.UI.Droid.DependencyServices.WebBrowserHelper))]

namespace Common.UI.Droid.DependencyServices
{
    internal class WebBrowserHelper : Java.Lang.Object, IWebBrowserHelper, IValueCallback
    {
        /// <summary>
        /// Replaced on each call; the callback completes whichever source the field holds when it
        /// runs.
        /// </summary>
        private TaskCompletionSource<object> _clearCookiesTaskCompletionSource;
        
        public Task ClearAllCookiesAsync()
        {
            _clearCookiesTaskCompletionSource = new TaskCompletionSource<object>();
            CookieManager.Instance.RemoveAllCookies(this);
            // Flush writes the cleared cookie store to persistent storage.
            CookieManager.Instance.Flush();
            return _clearCookiesTaskCompletionSource.Task;
        }

        public void OnReceiveValue(Java.Lang.Object value)
        {
            _clearCookiesTaskCompletionSource.SetResult(null);
        }
    }
}
