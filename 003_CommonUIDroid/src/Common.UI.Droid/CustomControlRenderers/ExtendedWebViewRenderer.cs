/*
 * Registers an Android renderer for ExtendedWebView that configures the native WebView and
 * installs a custom client. When a request URL contains "/sso/saml", the client reads the page's
 * html markup through script on the UI thread. It blocks that request for up to ten seconds for
 * the result, then passes the markup to PageLoadedCommand and OnPageLoaded. One completion source,
 * guarded by a lock, is shared by concurrent matching requests. Listed connection errors swap the
 * page for about:blank and run ConnectionErrorOccuredCommand.
 */
[assembly: Xamarin.Forms.ExportRenderer(typeof(Common.UI.CustomContorls.ExtendedWebView), typeof(Common.UI.Droid.CustomControlRenderers.ExtendedWebViewRenderer))]

namespace Common.UI.Droid.CustomControlRenderers
{
    using System;
    using System.Collections.Generic;
    using System.Threading.Tasks;

    using Common.UI.CustomContorls;

    using Android.Content;
    using Android.Webkit;

    using Java.Lang;

    using Xamarin.Forms;
    using Xamarin.Forms.Platform.Android;

    using AndroidWebView = Android.Webkit.WebView;

    /// <inheritdoc />
    /// <summary>
    /// ExtendedWebViewRenderer class
    /// </summary>
    internal class ExtendedWebViewRenderer : WebViewRenderer
    {
        /// <inheritdoc />
        /// <summary>
        /// Конструктор
        /// </summary>
        public ExtendedWebViewRenderer(Context context)
            : base(context)
        {
        }

        #region -- override --

        /// <inheritdoc />
        protected override void OnElementChanged(ElementChangedEventArgs<Xamarin.Forms.WebView> e)
        {
            base.OnElementChanged(e);

            // Returns when an element is being replaced or no native control exists, so the
            // client, settings and stop command are set up only for a first attached element.
            if (e.OldElement != null || Control == null)
            {
                return;
            }

            // The cast throws if the element is not an ExtendedWebView; the assembly attribute
            // registers this renderer for that type.
            var wView = (ExtendedWebView) e.NewElement;

            Control.SetWebViewClient(new CustomViewClient(wView));
            Control.Settings.JavaScriptEnabled = true;
            Control.Settings.LoadWithOverviewMode = true;
            Control.Settings.DomStorageEnabled = true;
            Control.SetBackgroundColor( Android.Graphics.Color.Transparent );
            wView.StopLoadingCommand = new Command(OnStopLoadingCommand);
        }

        #endregion

        private void OnStopLoadingCommand()
        {
            // Post queues StopLoading onto the view's UI thread, so the command can be executed
            // from any thread.
            Control.Post(() => Control.StopLoading());
        }

        private class CustomViewClient : WebViewClient, IValueCallback
        {
            private readonly ExtendedWebView _extendedWebView;
            /// <summary>
            /// Error codes treated as connection failures in OnReceivedError; other codes leave the
            /// page as it is.
            /// </summary>
            private readonly List<ClientError> _connectionNsUrlErrors = new List<ClientError> { 
                ClientError.Unknown,
                ClientError.Timeout,
                ClientError.HostLookup,
                ClientError.Connect,
                ClientError.ProxyAuthentication
            };

            private static readonly TimeSpan JsEvaluationTimeout = TimeSpan.FromSeconds(10);
            private readonly object _jsEvaluationLock = new object();
            private TaskCompletionSource<string> _jsEvaluationCompletionSource;

            public CustomViewClient(
                ExtendedWebView extendedWebView)
            {
                _extendedWebView = extendedWebView;
            }

            public override WebResourceResponse ShouldInterceptRequest(
                AndroidWebView view,
                IWebResourceRequest request)
            {
                var url = request.Url.ToString();

                // This callback runs off the UI thread, which is why it can block while waiting
                // for the script result below.
                if (url.Contains("/sso/saml", StringComparison.Ordinal))
                {
                    TaskCompletionSource<string> completionSource;
                    lock (_jsEvaluationLock)
                    {
                        completionSource = _jsEvaluationCompletionSource;
                        // A new evaluation starts only when none exists or the previous one
                        // completed. Matching requests arriving while one is pending reuse it and
                        // wait on the same task.
                        if (completionSource == null || completionSource.Task.IsCompleted)
                        {
                            completionSource = _jsEvaluationCompletionSource = new TaskCompletionSource<string>();
                            view.Post(() =>
                            {
                                // EvaluateJavascript must be called on the UI thread, hence Post.
                                // Passing this makes OnReceiveValue the result callback.
                                view.EvaluateJavascript("(function(){return '<html>'+document.getElementsByTagName('html')[0].innerHTML+'</html>'})();", this);

                            });
                        }
                    }
                    // On timeout the source is completed with null, so the next matching request
                    // starts a fresh evaluation. Either way the request continues to default
                    // handling.
                    if (!completionSource.Task.Wait(JsEvaluationTimeout))
                    {
                        completionSource.TrySetResult(null);
                    }
                }

                return base.ShouldInterceptRequest(view, request);
            }

            public void OnReceiveValue(Java.Lang.Object value)
            {
                var  command = _extendedWebView.PageLoadedCommand;
                // EvaluateJavascript delivers its result JSON-encoded, so the markup arrives as a
                // quoted, escaped string.
                var renderedSource = value.ToString();
                if (command != null && command.CanExecute(renderedSource))
                {
                    command.Execute(renderedSource);
                }
                _extendedWebView.OnPageLoaded(renderedSource);
                // TrySetResult releases the waiting request; the Try form tolerates a source
                // already completed with null by a timeout.
                _jsEvaluationCompletionSource.TrySetResult(renderedSource);
            }

            public override void OnReceivedError(AndroidWebView view, IWebResourceRequest request, WebResourceError error)
            {
                base.OnReceivedError(view, request, error);

                if (_connectionNsUrlErrors.Contains(error.ErrorCode))
                {
                    // Replaces the failed page with a blank one before the element's command is
                    // notified.
                    view.LoadUrl("about:blank");
                    OnConnectionErrorOccured();
                }
            }

            private void OnConnectionErrorOccured()
            {
                // The command is checked and executed with a null parameter.
                if (_extendedWebView.ConnectionErrorOccuredCommand != null && _extendedWebView.ConnectionErrorOccuredCommand.CanExecute(null))
                {
                    _extendedWebView.ConnectionErrorOccuredCommand.Execute(null);
                }
			}
        }
    }
}
