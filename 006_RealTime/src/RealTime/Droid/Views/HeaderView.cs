/*
 * Draws the main header bar: a master-button group on the left, a logo image button in the centre
 * and a choose-node label on the right. OnFinishInflate finds these children after inflation,
 * applies tablet sizes, sets the label text and wires each click to its command. Layout
 * dereferences those fields, so inflation must have completed first. Layout measures, then places
 * each child by hand using sizes from DeviceExtensions.DeviceValue multiplied by Density. The
 * handlers run their command with a null parameter whenever it is set, without consulting
 * CanExecute. Dispose unhooks, removes and disposes the children.
 */
using System;
using System.Windows.Input;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using Common.Infrastructure.Extensions;
using Common.Resources;

namespace RealTime.Droid.Views
{
    public class HeaderView : RelativeLayout
    {
        /// <summary>
        /// Pixels per dp, read afresh from the current display metrics on each access.
        /// </summary>
        private float Density => Resources.DisplayMetrics.Density;

        public ICommand ShowMasterCommand { get; set; }
        public ICommand RefreshCommand { get; set; }
        public ICommand ChooseNodeCommand { get; set; }

        private ImageView _masterImageButton;
        private ImageButton _logoImageButton;
        private TextView _chooseNodeButton;
        private LinearLayout _masterButtonLayout;

        public HeaderView(Context context)
            : base(context)
        {
        }

        public HeaderView(Context context, IAttributeSet attrs)
            : base(context, attrs)
        {
        }

        public HeaderView(Context context, IAttributeSet attrs, int defStyle)
            : base(context, attrs, defStyle)
        {
        }

        /// <summary>
        /// Hides View.Layout with new, so it runs only through a HeaderView reference. l, t, r, b
        /// are parent coordinates, while children are placed locally.
        /// </summary>
        public new void Layout(int l, int t, int r, int b)
        {
            var width = r - l;
            var height = b - t;

            _logoImageButton.SetMaxHeight(height);
            // Each size takes DeviceValue's result for a dp figure and multiplies it by Density to
            // get pixels.
            var logoImageHeight = DeviceExtensions.DeviceValue(40) * Density;
            var buttonHeight = DeviceExtensions.DeviceValue(31) * Density;
            var masterImageWidth = DeviceExtensions.DeviceValue(25) * Density;
            var masterImageHeight = DeviceExtensions.DeviceValue(16) * Density;
            var padding = AppResources.Constants.HorizontalPadding * Density;
            
            Measure(width, height);
            base.Layout(l, t, r, b);

            // The group spans x from 0 to logoImageHeight plus padding and is centred vertically.
            // For example, with a buttonHeight of 62 px and a height of 112, it spans y 25 to 87.
            _masterButtonLayout.Layout(0, (int)((height - buttonHeight) / 2f), (int)(logoImageHeight + padding), (int)((height + buttonHeight) / 2f));
            _masterImageButton.Layout((int)padding, (int)((height - masterImageHeight) / 2f), (int)(masterImageWidth + padding), (int)((height + masterImageHeight) / 2f));
            // The logo is centred horizontally, and its top moves down 4 dp while its bottom moves
            // up 4 dp, so it is inset 4 dp on each side vertically.
            _logoImageButton.Layout((width - _logoImageButton.MeasuredWidth) / 2, (int)(4 * Density) + (height - _logoImageButton.MeasuredHeight) / 2, (width + _logoImageButton.MeasuredWidth) / 2, (height + _logoImageButton.MeasuredHeight) / 2 - (int)(4 * Density));
            // Right-aligned with one padding from the edge and centred vertically.
            _chooseNodeButton.Layout((int)(width - padding - _chooseNodeButton.MeasuredWidth), (height - _chooseNodeButton.MeasuredHeight) / 2, (int)(width - padding), (height + _chooseNodeButton.MeasuredHeight) / 2);
        }
        
        /// <summary>
        /// Gone rather than Invisible, so the label is hidden and takes no layout space. Visible
        /// restores it.
        /// </summary>
        public void ChangeChooseButtonVisibility(bool isVisible)
        {
            _chooseNodeButton.Visibility = isVisible ? ViewStates.Visible : ViewStates.Gone;
        }

        /// <summary>
        /// Children exist only once inflation finishes, so the lookups happen here. A HeaderView
        /// created in code without inflation keeps these fields null.
        /// </summary>
        protected override void OnFinishInflate()
        {
            base.OnFinishInflate();

            _masterImageButton = FindViewById<ImageView>(Resource.Id.masterImageButton);
            _logoImageButton = FindViewById<ImageButton>(Resource.Id.logoImageButton);
            _chooseNodeButton = FindViewById<TextView>(Resource.Id.selectNodeView);
            _masterButtonLayout = FindViewById<LinearLayout>(Resource.Id.master_layout);
            
            if (Xamarin.Forms.Device.Idiom == Xamarin.Forms.TargetIdiom.Tablet)
            {
                // On tablets the logo is 250 dp wide and the label text is 23 sp, since the
                // TextSize setter uses sp.
                _logoImageButton.LayoutParameters.Width = (int) (250 * Density);
                _chooseNodeButton.TextSize = 23;
            }

            _chooseNodeButton.Text = MobileResources.SelectNodeButton;

            // Subscribed once here, and Dispose unsubscribes.
            _masterButtonLayout.Click += ShowMasterHandler;
            _logoImageButton.Click += RefreshHandler;
            _chooseNodeButton.Click += ChooseNodeHandler;
        }

        protected override void Dispose(bool disposing)
        {
            if (_logoImageButton != null)
            {
                _logoImageButton.Click -= RefreshHandler;
                RemoveView(_logoImageButton);
                _logoImageButton.Dispose();
            }

            if (_masterImageButton != null)
            {
                RemoveView(_masterImageButton);
                _masterImageButton.Dispose();
            }

            if (_masterButtonLayout != null)
            {
                _masterButtonLayout.Click -= ShowMasterHandler;
                _masterButtonLayout.Dispose();

                RemoveView(_logoImageButton);
                _logoImageButton.Dispose();
            }

            if (_chooseNodeButton != null)
            {
                _chooseNodeButton.Click -= ChooseNodeHandler;
                RemoveView(_chooseNodeButton);
                _chooseNodeButton.Dispose();
            }

            _masterImageButton = null;
            _masterButtonLayout = null;
            _logoImageButton = null;
            _chooseNodeButton = null;

            ShowMasterCommand = null;
            RefreshCommand = null;

            base.Dispose(disposing);
        }

        /// <summary>
        /// ShowMasterCommand runs with a null parameter whenever it is set.
        /// </summary>
        private void ShowMasterHandler(object sender, EventArgs e)
        {
            ShowMasterCommand?.Execute(null);
        }

        private void RefreshHandler(object sender, EventArgs e)
        {
            RefreshCommand?.Execute(null);
        }

        private void ChooseNodeHandler(object sender, EventArgs e)
        {
            ChooseNodeCommand?.Execute(null);
        }
    }
}
