/*
 * Turns raw Android touch events on a SwipeableCell's native view into Xamarin.Forms pan updates
 * and emulates a long press. A Down starts a pan and a 500 ms one-shot timer. Move reports the
 * offset from the Down point in density-independent units, and Up or Cancel end the pan and stop
 * the timer. If the cell's OnPanUpdated returns true, the parent view is told not to intercept the
 * rest of the gesture. The timer fires PerformLongClick on the UI thread unless the finger has
 * moved far enough sideways.
 */
using System;
using Android.App;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Common.Infrastructure;
using Common.UI.Views;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using static System.Math;
using AView = Android.Views.View;
[assembly: Xamarin.Forms.ExportRenderer(typeof(Common.UI.Views.SwipeableCell), typeof(Common.UI.Droid.CustomControlRenderers.SwipeableCellRenderer))]

namespace Common.UI.Droid.CustomControlRenderers
{
    [Preserve(AllMembers = true)]
    public class SwipeableCellRenderer : ViewCellRenderer
    {
        /// <summary>
        /// In dp: the vertical drift that cancels a pan, and also the horizontal drift that stops
        /// the long press.
        /// </summary>
        private const double MaxVerticalDelta = 20;
        /// <summary>
        /// Down position in pixels; the deltas are in dp and measured from that Down point, not
        /// from the previous Move.
        /// </summary>
        private double _lastTouchX;
        private double _lastTouchY;
        private double _deltaX;
        private double _deltaY;
        /// <summary>
        /// Taken from the context on every GetCellCore call and used to run the long click on the
        /// UI thread; when the context is not an Activity it is null and no timer is started.
        /// </summary>
        private Activity _activity;
        private System.Threading.Timer _timer;

        protected override AView GetCellCore(Cell item, AView convertView, ViewGroup parent, Context context)
        {
            var view = base.GetCellCore(item, convertView, parent, context);
            if (view != convertView)
            {
                // Subscribed only for newly created views, since recycled ones were subscribed
                // when created; the delegate targets the virtual handler, so overrides receive the
                // events.
                view.Touch += new WeakEventHandler<AView.TouchEventArgs>(CellTouchHandler).Handler;
            }
            _activity = context as Activity;

            return view;
        }

        protected virtual void CellTouchHandler(object sender, AView.TouchEventArgs eventArgs)
        {
            if (eventArgs == null)
            {
                throw new ArgumentNullException(nameof(eventArgs));
            }
            
            // Touches on any other cell type are ignored.
            if (Cell is SwipeableCell swipeableCell)
            {
                PanUpdatedEventArgs panEventArgs = null;

                switch (eventArgs.Event.Action)
                {
                    case MotionEventActions.Down:
                        panEventArgs = new PanUpdatedEventArgs(GestureStatus.Started, 0);
                        
                        _lastTouchX = eventArgs.Event.GetX();
                        _lastTouchY = eventArgs.Event.GetY();
                        _deltaX = 0;
                        _deltaY = 0;
                        
                        var v = sender as ViewGroup;
                        
                        if (v != null && this._activity != null)
                        {
                            // Due in 500 ms with a period of -1, so it fires once; the callback
                            // runs on a thread-pool thread, hence RunOnUiThread.
                            _timer = new System.Threading.Timer(_ =>
                            {
                                // Reads _deltaX as it stands when the timer fires, so a finger
                                // that has moved 20 dp or more sideways by then gets no long
                                // click; vertical movement is not checked here.
                                if (Abs(_deltaX) < MaxVerticalDelta)
                                {
                                    _activity.RunOnUiThread(() =>
                                    {
                                        v.PerformLongClick();
                                    });
                                }

                                DisableTimer();
                            }, this, 500, -1);
                        }
                        break;

                    case MotionEventActions.Cancel:
                        DisableTimer();
                        panEventArgs = new PanUpdatedEventArgs(GestureStatus.Canceled, 0);
                        break;

                    case MotionEventActions.Up:
                        panEventArgs = new PanUpdatedEventArgs(GestureStatus.Completed, 0);
                        DisableTimer();
                        break;

                    case MotionEventActions.Move:
                        var displayMetrics = Android.App.Application.Context.Resources.DisplayMetrics;

                        // Example at density 2: a Move 50 px below the Down point gives _deltaY
                        // 25, which is over 20, so the pan is reported as Canceled; 30 px gives 15
                        // and a Running update carrying both deltas.
                        _deltaX = (eventArgs.Event.GetX() - _lastTouchX) / displayMetrics.Density;
                        _deltaY = (eventArgs.Event.GetY() - _lastTouchY) / displayMetrics.Density;
                        
                        panEventArgs = Abs(_deltaY) > MaxVerticalDelta 
                            ? new PanUpdatedEventArgs(GestureStatus.Canceled, 0) 
                            : new PanUpdatedEventArgs(GestureStatus.Running, 0, _deltaX, _deltaY);
                        break;
                }

                // Actions other than Down, Up, Cancel and Move produce no update, so OnPanUpdated
                // is not called for them.
                if (panEventArgs != null && swipeableCell.OnPanUpdated(panEventArgs))
                {
                    (sender as AView)?.Parent?.RequestDisallowInterceptTouchEvent(true);
                }
            }
        }

        /// <summary>
        /// Called from both the UI thread and the timer callback; disposing the timer before it
        /// fires stops a pending long click.
        /// </summary>
        private void DisableTimer()
        {
            _timer?.Dispose();
            _timer = null;
        }
    }
}
