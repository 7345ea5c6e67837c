/*
 * Shows one toast at a time on top of the current page. It looks for a RelativeLayout as the
 * content of the top page, or of a flyout page's detail, and does nothing when neither exists.
 * Initialize must supply the navigation first, because ShowToast reads it without a null check.
 * Each toast hides itself after a delay through HideToastAsync, unless a newer toast cancels that
 * timer. All changes to the layout are posted to the main thread.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Common.Infrastructure.Interfaces;
using Common.Resources;
using Common.UI.CustomControls;
using Xamarin.Forms;

namespace Common.UI.Services
{
    public class ToastsService : IToastsService
    {
        /// <summary>
        /// The toast on screen, or null once it has been removed.
        /// </summary>
        private ToastView _toastView;
        /// <summary>
        /// Cancels the pending auto-hide of the current toast when a newer one replaces it.
        /// </summary>
        private CancellationTokenSource _toastCancellationTokenSource;
        private INavigation _innerNavigation;
        
        public void Initialize(INavigation navigation)
        {
            _innerNavigation = navigation;
        }

        public void ShowToast(string message, AppResources.ToastViewStyle toastLabelStyle = null, 
            int dissappearingDelay = 3000)
        {
            var relativeLayout = (_innerNavigation.NavigationStack.Last() as ContentPage)?.Content as RelativeLayout;
            if (relativeLayout == null)
            {
                relativeLayout = ((_innerNavigation.NavigationStack.Last() as FlyoutPage)?.Detail as ContentPage)?.Content as RelativeLayout;
            }

            if (relativeLayout != null)
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    // Removes a toast still showing in this layout and cancels its timer before
                    // the new toast is added.
                    if (_toastView != null && relativeLayout.Children.Contains(_toastView))
                    {
                        _toastCancellationTokenSource.Cancel();
                        relativeLayout.Children.Remove(_toastView);
                        _toastView = null;
                        _toastCancellationTokenSource.Dispose();
                    }
                    _toastView = new ToastView(message);
                    if (toastLabelStyle != null)
                    {
                        _toastView.SetStyle(toastLabelStyle);
                    }
                    // The toast is sized and placed from the parent layout's size, with a constant
                    // 250 for the last constraint.
                    relativeLayout.Children.Add(_toastView,
                        Constraint.RelativeToParent(parent => parent.Height - 250),
                        Constraint.RelativeToParent(parent => parent.Width), Constraint.Constant(250));
                    _toastCancellationTokenSource = new CancellationTokenSource();
                    // The delay runs on a background task; HideToast then posts the removal back
                    // to the main thread.
                    Task.Run(() => HideToastAsync(dissappearingDelay, _toastCancellationTokenSource
                        .Token), _toastCancellationTokenSource.Token);
                });
            }
        }

        public void HideToast(Page currentPage = null)
        {
            // Without a page argument, the top of the navigation stack is used; a null navigation
            // leaves nothing to hide.
            currentPage ??= _innerNavigation?.NavigationStack?.LastOrDefault();
            var relativeLayout = (currentPage as ContentPage)?.Content as RelativeLayout;
            if (relativeLayout == null)
            {
                relativeLayout = ((currentPage as FlyoutPage)?.Detail as ContentPage)?.Content as RelativeLayout;
            }

            if (relativeLayout != null)
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    if (_toastView != null && relativeLayout.Children.Contains(_toastView))
                    {
                        relativeLayout.Children.Remove(_toastView);
                        _toastView = null;
                        _toastCancellationTokenSource.Dispose();
                    }
                });
            }
        }

        private async Task HideToastAsync(int dissappearingDelay, CancellationToken token)
        {
            // Cancellation makes the delay throw, which skips the hide; the check below covers a
            // cancel that arrives just after the delay ends.
            await Task.Delay(dissappearingDelay, token).ConfigureAwait(false);
            if (!token.IsCancellationRequested)
            {
                HideToast();
            }
        }
    }
}
