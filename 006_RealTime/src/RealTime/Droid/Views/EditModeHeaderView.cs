/*
 * Draws an edit-mode header bar: a cancel label on the left, a centred title and an edit label on
 * the right, all TextViews looked up by id. Layout finds the children lazily. On its first call it
 * also wires their clicks and enlarges text on tablets. It then measures and places the three
 * children itself, centred vertically. The two click handlers run BackCommand or
 * EditMetricsCommand only when the command is set and CanExecute(null) is true. Dispose unhooks
 * the handlers, removes and disposes the children and clears both commands.
 */
using System;
using System.Windows.Input;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using Common.Infrastructure.Extensions;

namespace RealTime.Droid.Views
{
    public class EditModeHeaderView : RelativeLayout
    {
        public EditModeHeaderView(Context context)
            : base(context)
        {
        }

        public EditModeHeaderView(Context context, IAttributeSet attrs)
            : base(context, attrs)
        {
        }

        public EditModeHeaderView(Context context, IAttributeSet attrs, int defStyle)
            : base(context, attrs, defStyle)
        {
        }

        /// <summary>
        /// These stay null until the first Layout call finds them by id, and Dispose checks them
        /// before removing.
        /// </summary>
        private TextView _cancelButton;
        private TextView _titleTextView;
        private TextView _editMetricsButton;

        /// <summary>
        /// Set on the first Layout so handlers and tablet text sizes are applied once. Later layout
        /// passes would otherwise subscribe again, and each command would run several times per
        /// click. Dispose reads it to decide whether to unsubscribe.
        /// </summary>
        private bool _backIsHandled;

        public ICommand BackCommand { get; set; }

        public ICommand EditMetricsCommand { get; set; }

        /// <summary>
        /// Hides View.Layout with new, so it runs only through an EditModeHeaderView reference. l,
        /// t, r, b are parent coordinates, while children are placed locally from 0 to width and
        /// height.
        /// </summary>
        public new void Layout(int l, int t, int r, int b)
        {
            var width = r - l;
            var height = b - t;
            var density = Resources.DisplayMetrics.Density;

            // With ?? a view already found is kept, so FindViewById runs again only while the
            // field is null.
            _cancelButton = _cancelButton ?? (TextView) FindViewById(Resource.Id.editModeHeader_cancelTextView);
            _titleTextView = _titleTextView ?? (TextView)FindViewById(Resource.Id.editModeHeader_titleTextView);
            _editMetricsButton = _editMetricsButton ?? (TextView)FindViewById(Resource.Id.editModeHeader_editTextView);

               if (!_backIsHandled)
               {
                   _backIsHandled = true;
                   _cancelButton.Click += BackHandler;
                   _editMetricsButton.Click += EditMetricsButtonHandler;

                   if (Xamarin.Forms.Device.Idiom == Xamarin.Forms.TargetIdiom.Tablet)
                   {
                       _cancelButton.SetTextSize(Android.Util.ComplexUnitType.Sp, 25.5f);
                       _titleTextView.SetTextSize(Android.Util.ComplexUnitType.Sp, 25.5f);
                       _editMetricsButton.SetTextSize(Android.Util.ComplexUnitType.Sp, 40.5f);
                   }
               }
            
            // Capping each child at the bar height keeps its measured height within the bar before
            // it is centred.
            _cancelButton.SetMaxHeight(height);
            _titleTextView.SetMaxHeight(height);
            _editMetricsButton.SetMaxHeight(height);

            // Measure and base.Layout fill in each child's MeasuredWidth and MeasuredHeight, which
            // the placement below reads.
            Measure(width, height);
            base.Layout(l, t, r, b);

            // The margin is in dp and becomes pixels through density: on a tablet at density 2, 20
            // dp is 40 px.
            var margin = Xamarin.Forms.Device.Idiom == Xamarin.Forms.TargetIdiom.Tablet ? 20 : 10;

            // For a height of 100 and a measured height of 40, the top is 30 and the bottom 70, so
            // the label is vertically centred with its left edge at the margin.
            _cancelButton.Layout((int)(margin * density), (height - _cancelButton.MeasuredHeight) / 2, (int)(margin * density + _cancelButton.MeasuredWidth), (height + _cancelButton.MeasuredHeight) / 2);
            // Centred both ways: with width 1000 and a measured width of 200, the title spans 400
            // to 600.
            _titleTextView.Layout((width - _titleTextView.MeasuredWidth) / 2, (height - _titleTextView.MeasuredHeight) / 2, (width + _titleTextView.MeasuredWidth) / 2, (height + _titleTextView.MeasuredHeight) / 2);
            // Right-aligned: the right edge sits one margin in from the bar's width.
            _editMetricsButton.Layout(width - (int)(margin * density) - _editMetricsButton.MeasuredWidth, (height - _editMetricsButton.MeasuredHeight) / 2, width - (int)(margin * density), (height + _editMetricsButton.MeasuredHeight) / 2);
        }

        protected override void Dispose(bool disposing)
        {
            // Unsubscribes only if Layout ever subscribed.
            if (_backIsHandled)
            {
                _cancelButton.Click -= BackHandler;
                _editMetricsButton.Click -= EditMetricsButtonHandler;
            }

            // The children are removed and disposed only when all three were found.
            if (_cancelButton != null && _titleTextView !=null && _editMetricsButton!=null)
            {
                RemoveView(_cancelButton);
                RemoveView(_titleTextView);
                RemoveView(_editMetricsButton);
                _cancelButton.Dispose();
                _titleTextView.Dispose();
                _editMetricsButton.Dispose();
            }

            _cancelButton = null;
            _titleTextView = null;
            _editMetricsButton = null;
            BackCommand = null;
            EditMetricsCommand = null;

            base.Dispose(disposing);
        }

        private void BackHandler(object sender, EventArgs e)
        {
            if (BackCommand != null && BackCommand.CanExecute(null))
            {
                BackCommand.Execute(null);
            }
        }

        private void EditMetricsButtonHandler(object sender, EventArgs e)
        {
            if (EditMetricsCommand != null && EditMetricsCommand.CanExecute(null))
            {
                EditMetricsCommand.Execute(null);
            }
        }
    }
}
