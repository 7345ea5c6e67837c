/*
 * Raises ExtendedScrollView.OnScrollEnded once scrolling pauses, and lets touch scrolling be
 * switched off. Each Scrolled event from the element restarts a one-shot timer. The timer fires
 * only after no further scroll arrives within its interval. Element change moves the Scrolled
 * subscription to the new element, and Dispose removes it and releases the timer.
 */
[assembly: Xamarin.Forms.ExportRenderer(typeof(Common.UI.CustomControls.ExtendedScrollView), typeof(Common.UI.Droid.CustomControlRenderers.ExtendedScrollViewRenderer))]

namespace Common.UI.Droid.CustomControlRenderers
{
    using System;
    using System.Timers;

    using Common.UI.CustomControls;

    using Android.Content;
    using Android.Views;

    using Xamarin.Forms.Platform.Android;
    
    /// <summary>
    /// ExtendedScrollViewRenderer class
    /// </summary>
    public class ExtendedScrollViewRenderer : ScrollViewRenderer
    {
        #region -- Private properties --

        /// <summary>
        /// One-shot timer. With no Interval set it waits the System.Timers default of 100 ms, and
        /// Elapsed runs on a thread-pool thread rather than the UI thread.
        /// </summary>
        private readonly Timer _timer = new Timer { AutoReset = false };

        #endregion

        #region -- Protected properties --

        /// <summary>
        /// Á custom scroll view.
        /// </summary>
        protected ExtendedScrollView ExtendedScrollView
            => Element as ExtendedScrollView;

        #endregion

        #region -- public constructors --

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="context"></param>
        public ExtendedScrollViewRenderer(Context context)
            : base(context)
        {
            _timer.Elapsed += TimerElapsedHandler;
        }

        #endregion

        #region -- public Overrides --

        /// <inheritdoc />
        public override bool OnTouchEvent(MotionEvent ev)
        {
            // When ScrollEnabled is false, base is never called and false is returned, so the
            // touch does not scroll.
            return ExtendedScrollView.ScrollEnabled && base.OnTouchEvent(ev);
        }

        #endregion

        #region -- Protected Overrides --

        /// <inheritdoc />
        protected override void OnElementChanged(VisualElementChangedEventArgs eventArgs)
        {
            if (eventArgs == null)
            {
                throw new ArgumentNullException(nameof(eventArgs));
            }

            base.OnElementChanged(eventArgs);

            ExtendedScrollView.Scrolled += ScrolledHandler;

            // The old element is unsubscribed so its scrolls no longer restart this renderer's
            // timer.
            var oldScrollContainer = eventArgs.OldElement as ExtendedScrollView;

            if (oldScrollContainer != null)
            {
                oldScrollContainer.Scrolled -= ScrolledHandler;
            }
        }

        /// <inheritdoc />
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (ExtendedScrollView != null)
                {
                    ExtendedScrollView.Scrolled -= ScrolledHandler;
                }

                // Unhooked before disposal so a pending tick no longer reaches OnScrollEnded
                // through this handler.
                _timer.Elapsed -= TimerElapsedHandler;
                _timer.Dispose();
            }

            base.Dispose(disposing);
        }

        #endregion

        #region -- Private helpers --

        private void TimerElapsedHandler(
            object s,
            ElapsedEventArgs e)
        {
            // Called from the timer thread, not the UI thread.
            ExtendedScrollView.OnScrollEnded();
        }

        private void ScrolledHandler(
            object s,
            Xamarin.Forms.ScrolledEventArgs e)
        {
            // Stop then Start resets the countdown, so a steady stream of scrolls keeps postponing
            // OnScrollEnded.
            _timer.Stop();
            _timer.Start();
        }

        #endregion
    }
}
