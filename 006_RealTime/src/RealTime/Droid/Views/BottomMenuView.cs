/*
 * Draws a two-button bottom bar that switches between a single view and a consolidated view. The
 * inflated layout must contain the six ids looked up in OnFinishInflate, which fills the fields
 * that OnLayout, UpdateState and Dispose later use. Taps are forwarded to SingleModeCommand or
 * ConsolidationModeCommand, which the owner sets. The click handlers only run those commands, so
 * whatever handles the mode change must call UpdateState to refresh the icons. The first icon
 * state comes from AppSettings.Instance.IsConsolidatedView at inflation.
 */
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using System;
using System.Windows.Input;
using Common.Infrastructure.Extensions;
using Common.Resources;
using Xamarin.Forms.Platform.Android;


namespace RealTime.Droid.Views
{
    public class BottomMenuView : RelativeLayout
    {
        /// <summary>
        /// Converts dp to pixels in OnLayout; for example, 6 dp at density 2.0 becomes 12 px.
        /// </summary>
        private float Density => Resources.DisplayMetrics.Density;

        /// <summary>
        /// Either command may be left null, and the matching tap then does nothing.
        /// </summary>
        public ICommand SingleModeCommand { get; set; }
        public ICommand ConsolidationModeCommand { get; set; }

        /// <summary>
        /// These are filled only in OnFinishInflate, and OnLayout dereferences them without checks,
        /// so creating this view in code without inflating its layout throws a
        /// NullReferenceException on the first layout pass.
        /// </summary>
        private View _singleModeView;
        private View _consolidationModeView;
        private ImageView _singleModeImageView;
        private ImageView _consolidationModeImageView;
        private TextView _singleModeTextView;
        private TextView _consolidationModeTextView;

        public BottomMenuView(Context context)
            : base(context)
        {
        }

        public BottomMenuView(Context context, IAttributeSet attrs)
            : base(context, attrs)
        {
        }

        public BottomMenuView(Context context, IAttributeSet attrs, int defStyle)
            : base(context, attrs, defStyle)
        {
        }

        /// <summary>
        /// Splits the bar into two equal halves, and each half into an icon band above a text band.
        /// With width 400 and height 90, the left button spans x 0–200, its icon runs from the
        /// padding down to y 60 (90 * 2 / 3), and its text runs from 60 to 90.
        /// </summary>
        protected override void OnLayout(bool changed, int l, int t, int r, int b)
        {
            base.OnLayout(changed, l, t, r, b);

            // Child coordinates are relative to this view, so the size is taken from the edge
            // differences.
            var width = r - l;
            var height = b - t;

            // The gap above the icons is one of two dp values picked by DeviceExtensions.OnDevice,
            // scaled to pixels and truncated to an int.
            var paddingBetweenIconAndText = (int)(DeviceExtensions.OnDevice(6, 8) * Density);

            _singleModeView.Layout(0, 0, width / 2, height);
            _consolidationModeView.Layout(width / 2, 0, width, height);

            _singleModeImageView.Layout(0, paddingBetweenIconAndText, width / 2, height * 2/3);
            _consolidationModeImageView.Layout(width / 2, paddingBetweenIconAndText, width, height * 2 / 3);

            _singleModeTextView.Layout(0, height * 2 / 3, width / 2, height);
            _consolidationModeTextView.Layout(width / 2, height * 2 / 3, width, height);
        }

        /// <summary>
        /// The two icons always get opposite colours. With the flag set, the single-mode image gets
        /// a green icon and the consolidation image a white one; with it clear, the colours are
        /// reversed.
        /// </summary>
        public void UpdateState(bool isConsolidatingMode)
        {
            _singleModeImageView.SetImageResource(isConsolidatingMode ? Resource.Drawable.bottom_bar_consolidate_view_green_icon : Resource.Drawable.bottom_bar_consolidate_view_white_icon);
            _consolidationModeImageView.SetImageResource(isConsolidatingMode ? Resource.Drawable.bottom_bar_single_view_white_icon : Resource.Drawable.bottom_bar_single_view_green_icon);
        }

        protected override void OnFinishInflate()
        {
            base.OnFinishInflate();

            _singleModeView = FindViewById<View>(Resource.Id.bottomMenu_singleMode_button);
            _consolidationModeView = FindViewById<View>(Resource.Id.bottomMenu_consolidationMode_button);
            _singleModeImageView = FindViewById<ImageView>(Resource.Id.bottomMenu_singleMode_imageView);
            _consolidationModeImageView = FindViewById<ImageView>(Resource.Id.bottomMenu_consolidationMode_imageView);
            _singleModeTextView = FindViewById<TextView>(Resource.Id.bottomMenu_singleMode_textView);
            _consolidationModeTextView = FindViewById<TextView>(Resource.Id.bottomMenu_consolidationMode_textView);

            _singleModeView.SetBackgroundColor(AppResources.Colors.Navi600.ToAndroid());
            _consolidationModeView.SetBackgroundColor(AppResources.Colors.Navi600.ToAndroid());

            _singleModeView.Click += SingleModeClickHandler;
            _consolidationModeView.Click += ConsolidationModeClickHandler;

            // The size is given in dp rather than sp, so it does not follow the user's font scale.
            var textSize = DeviceExtensions.OnDevice(12, 17);
            _singleModeTextView.SetTextSize(ComplexUnitType.Dip, textSize);
            _singleModeTextView.Text = MobileResources.Single;
            _consolidationModeTextView.SetTextSize(ComplexUnitType.Dip, textSize);
            _consolidationModeTextView.Text = MobileResources.Consolidation;

            UpdateState(AppSettings.Instance.IsConsolidatedView);
        }

        /// <summary>
        /// Detaches the click handlers before disposing the buttons, so the disposed views drop
        /// their delegates to this object. Nulling each field makes a second Dispose call skip
        /// them. This cleanup runs whether or not disposing is true.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (_singleModeView != null)
            {
                _singleModeView.Click -= SingleModeClickHandler;
                _singleModeView.Dispose();
                _singleModeView = null;
            }

            if (_consolidationModeView != null)
            {
                _consolidationModeView.Click -= ConsolidationModeClickHandler;
                _consolidationModeView.Dispose();
                _consolidationModeView = null;
            }

            _singleModeImageView?.Dispose();
            _singleModeImageView = null;
            _consolidationModeImageView?.Dispose();
            _consolidationModeImageView = null;
            _singleModeTextView?.Dispose();
            _singleModeTextView = null;
            _consolidationModeTextView?.Dispose();
            _consolidationModeTextView = null;

            base.Dispose(disposing);
        }

        private void ConsolidationModeClickHandler(object sender, EventArgs e)
        {
            ConsolidationModeCommand?.Execute(null);
        }

        private void SingleModeClickHandler(object sender, EventArgs e)
        {
            SingleModeCommand?.Execute(null);
        }
    }
}
