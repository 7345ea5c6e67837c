/*
 * A RelativeLayout that shows a date above a location name, with previous-day, next-day and
 * date-picker buttons when picking is allowed and a plain date text when it is not. Layout caches
 * the child views on its first call and wires the click handlers once, then on every call copies
 * SelectedDate and LocationName into the children and positions them by hand. Every user change
 * goes through SetDateInModel to SelectDateCommand. The view never writes SelectedDate itself, so
 * a new date shows only after the owner sets it and Layout runs again.
 */
using System;
using System.Globalization;
using System.Windows.Input;
using Android.App;
using Android.Content;
using Android.Util;
using Android.Views;
using Android.Widget;
using Common.Infrastructure.AppState;

namespace RealTime.Droid.Views
{
    /// <summary>
    /// Displays an element containing a button to select one's date, and a "Location" text under it.
    /// </summary>
    // ReSharper disable once InconsistentNaming
    public class DateLocationView : RelativeLayout
    {
        public DateLocationView(Context context)
            : base(context)
        { }
        public DateLocationView(Context context, IAttributeSet attrs)
            : base(context, attrs)
        { }
        public DateLocationView(Context context, IAttributeSet attrs, int defStyle)
            : base(context, attrs, defStyle)
        { }

        /// <summary>
        ///  Checking if button click events are handled.
        /// </summary>
        private bool _selectDateClickIsHandeled; //default false

        /// <summary>
        /// Before every refresh of parent element sets date picker dialog to new or saved value
        /// </summary>
        private DatePickerDialog _dialog;

        /// <summary>
        /// Button on panel that contains date of log event
        /// </summary>
        private Button _selectDateButton;
        /// <summary>
        /// Button on panel that move log up on one day
        /// </summary>
        private Button _prevDateButton;
        /// <summary>
        /// Button on panel that move log down on one day
        /// </summary>
        private Button _nextDateButton;
        /// <summary>
        /// Text that contains date of log event
        /// </summary>
        private TextView _selectedDateTextView;
        /// <summary>
        /// Text that contains location name of log event
        /// </summary>
        private TextView _locationNameTextView;

        /// <summary>
        /// Uses the configured LocationDateFormat with the invariant culture when it is non-empty,
        /// and otherwise the current culture's short date. The button and the text view both read
        /// it, so the two always show the same text.
        /// </summary>
        private String SelectDateButtonText
        {
            get
            {
                return !String.IsNullOrEmpty(AppSettings.Instance.LocationDateFormat)
                    ? SelectedDate.ToString(AppSettings.Instance.LocationDateFormat, CultureInfo.InvariantCulture)
                    : SelectedDate.ToShortDateString();
            }
        }

        /// <summary>
        /// Converts dp values to pixels. At density 2.0, the 30 dp tablet button height becomes 60
        /// px.
        /// </summary>
        private float Density { get { return Resources.DisplayMetrics.Density; } }

        /// <summary>
        /// Command executed with the date that was selected by user
        /// </summary>
        public ICommand SelectDateCommand { get; set; }
        /// <summary>
        /// Date that was selected by user
        /// </summary>
        public DateTime SelectedDate { get; set; }
        /// <summary>
        /// Current location name
        /// </summary>
        public String LocationName { get; set; }

        /// <summary>
        /// Chooses between the interactive layout (arrows and picker button) and the read-only date
        /// text.
        /// </summary>
        public bool CanPickDate { get; set; }

        /// <summary>
        /// Hides the date with Invisible rather than Gone, so the date still takes its space and
        /// the location text does not move.
        /// </summary>
        public bool IsDateHidden { get; set; }

        /// <summary>
        /// Lower bound for both the picker dialog and the enabling of the previous-day button.
        /// </summary>
        private static DateTime _minDate = new DateTime(1990, 1, 1);

        /// <summary>
        /// This method is responsible for defining finite look and size of DateLocationView.
        /// </summary>
        public void Layout(int l, int t, int r, int b)
        {
            // Width and height in this view's own coordinates; every child below is positioned
            // relative to 0,0.
            int w = r - l;
            int h = b - t;

            //find elements
            _selectDateButton = _selectDateButton ?? FindViewById<Button>(Resource.Id.selectDateButton);
            // A child is looked up only while its field is null, so later layouts reuse the cached
            // references. Child views with these ids must exist under this view.
            _prevDateButton = _prevDateButton ?? FindViewById<Button>(Resource.Id.prevDateButton);
            _nextDateButton = _nextDateButton ?? FindViewById<Button>(Resource.Id.nextDateButton);
            _selectedDateTextView = _selectedDateTextView ?? FindViewById<TextView>(Resource.Id.selectedDateTextView);
            _locationNameTextView = _locationNameTextView ?? FindViewById<TextView>(Resource.Id.nameCenterTextView);

            // The zero year, month and day are overwritten by UpdateDate below on every layout,
            // and that happens before the button can open the dialog.
            _dialog = _dialog ?? new DatePickerDialog(Context, DateSelectedHandler, 0, 0, 0);

            // Subscribing only once keeps repeated layouts from adding duplicate handlers, which
            // would make one click step several days. Dispose reads the same flag to decide
            // whether to unsubscribe.
            if (!_selectDateClickIsHandeled)
            {
                _selectDateClickIsHandeled = true;

                //handle buttons
                _selectDateButton.Click += SelectDateHandler;
                _prevDateButton.Click += PreviousDaySelectedHandler;
                _nextDateButton.Click += NextDaySelectedHandler;

                //set minimum date on datePickerDialog
                _dialog.SetMinDate(_minDate);

                // Tablet sizing sits inside the once-only block, so it is applied a single time.
                if (Xamarin.Forms.Device.Idiom == Xamarin.Forms.TargetIdiom.Tablet)
                {
                    _selectDateButton.LayoutParameters.Height = (Int32)(30 * Density);
                    _selectDateButton.CompoundDrawablePadding = (Int32)(10 * Density);
                    _selectDateButton.TextSize = 28;
                    _selectedDateTextView.TextSize = 28;
                    _locationNameTextView.TextSize = 20;
                }
            }

            //update date in date picker
            _dialog.UpdateDate(SelectedDate);

            //set text
            _selectDateButton.SetMaxHeight(h/2);
            _selectDateButton.Text = SelectDateButtonText;
            _selectedDateTextView.Text = SelectDateButtonText;

            _prevDateButton.SetMaxHeight(h/2);
            // Enabled only when SelectedDate is strictly after the minimum. On exactly 1990-01-01
            // 00:00 the button is disabled. The next-day button has no upper bound.
            _prevDateButton.Enabled = _minDate < SelectedDate;

            _nextDateButton.SetMaxHeight(h/2);

            _locationNameTextView.Text = LocationName;
            _locationNameTextView.SetMaxHeight(h/2);

            //measure and layout
            base.Measure(w, h);
            // The Measure call before this fills the MeasuredWidth and MeasuredHeight values read
            // below. RelativeLayout places the children first, and the Layout calls that follow
            // then reposition them.
            base.Layout(l, t, r, b);

            if (CanPickDate)
            {
                _prevDateButton.Visibility = ViewStates.Visible;
                _nextDateButton.Visibility = ViewStates.Visible;
                _selectDateButton.Visibility = IsDateHidden ? ViewStates.Invisible : ViewStates.Visible;
                _selectedDateTextView.Visibility = ViewStates.Gone;

                // Centers the arrows vertically. With h = 100 and a measured height of 40, the
                // arrow spans 30 to 70.
                _prevDateButton.Layout(0, (h - _prevDateButton.MeasuredHeight) / 2, _prevDateButton.MeasuredWidth, (h + _prevDateButton.MeasuredHeight) / 2);
                _nextDateButton.Layout(w - _nextDateButton.MeasuredWidth, (h - _nextDateButton.MeasuredHeight) / 2, w, (h + _nextDateButton.MeasuredHeight) / 2);

                // Centers the button horizontally and lifts it by half the location height. With h
                // = 100, a button of 40 and a location of 20, it spans 20 to 60, ending where the
                // location text begins.
                _selectDateButton.Layout((w - _selectDateButton.MeasuredWidth) / 2, (h - _selectDateButton.MeasuredHeight - _locationNameTextView.MeasuredHeight) / 2,
                    (w + _selectDateButton.MeasuredWidth) / 2, (h + _selectDateButton.MeasuredHeight - _locationNameTextView.MeasuredHeight) / 2);
            }
            else
            {
                _prevDateButton.Visibility = ViewStates.Gone;
                _nextDateButton.Visibility = ViewStates.Gone;
                _selectDateButton.Visibility = ViewStates.Gone;
                // In read-only mode the text view takes the button's place, and the same centering
                // formula is applied to it.
                _selectedDateTextView.Visibility = IsDateHidden ? ViewStates.Invisible : ViewStates.Visible;

                _selectedDateTextView.Layout((w - _selectedDateTextView.MeasuredWidth) / 2, (h - _selectedDateTextView.MeasuredHeight - _locationNameTextView.MeasuredHeight) / 2,
                    (w + _selectedDateTextView.MeasuredWidth) / 2, (h + _selectedDateTextView.MeasuredHeight - _locationNameTextView.MeasuredHeight) / 2);
            }

            // Places the location text directly under the date button. With the numbers above it
            // spans 60 to 80. The read-only branch also uses the button's measured height here.
            _locationNameTextView.Layout((w - _locationNameTextView.MeasuredWidth) / 2, (h + _selectDateButton.MeasuredHeight - _locationNameTextView.MeasuredHeight) / 2,
                (w + _locationNameTextView.MeasuredWidth) / 2, (h + _selectDateButton.MeasuredHeight + _locationNameTextView.MeasuredHeight) / 2);
        }

        /// <summary>
        /// Handlers are removed only if Layout attached them. The children are removed, disposed
        /// and cleared only when all five were found, and the dialog only if it was created.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (_selectDateClickIsHandeled)
            {
                _selectDateButton.Click -= SelectDateHandler;
                _prevDateButton.Click -= PreviousDaySelectedHandler;
                _nextDateButton.Click -= NextDaySelectedHandler;
            }

            if (_selectDateButton != null && _selectedDateTextView != null && _locationNameTextView != null &&
                _prevDateButton != null && _nextDateButton != null)
            {
                RemoveView(_selectDateButton);
                RemoveView(_selectedDateTextView);
                RemoveView(_locationNameTextView);
                RemoveView(_prevDateButton);
                RemoveView(_nextDateButton);

                _selectDateButton.Dispose();
                _selectedDateTextView.Dispose();
                _locationNameTextView.Dispose();
                _prevDateButton.Dispose();
                _nextDateButton.Dispose();

                _selectDateButton = null;
                _selectedDateTextView = null;
                _locationNameTextView = null;
                _prevDateButton = null;
                _nextDateButton = null;
            }

            if (_dialog != null)
            {
                _dialog.Dispose();
                _dialog = null;
            }

            // Dropping the command reference means no later event can reach the model.
            SelectDateCommand = null;

            LocationName = null;

            base.Dispose(disposing);
        }

        private void SelectDateHandler(Object sender, System.EventArgs e)
        {
            // The dialog already holds SelectedDate, set by the most recent layout.
            _dialog.Show();
        }

        private void DateSelectedHandler(Object sender, DatePickerDialog.DateSetEventArgs e)
        {
            // The picked date is not assigned here. It is only offered to the command.
            SetDateInModel(e.Date);
        }

        private void NextDaySelectedHandler(Object sender, EventArgs e)
        {
            // One day is added to the currently bound date, not to the date shown in the dialog.
            DateTime newDate = SelectedDate.AddDays(1);
            SetDateInModel(newDate);
        }

        private void PreviousDaySelectedHandler(Object sender, EventArgs e)
        {
            // The enabled state of the button keeps this from going below the minimum date. If the
            // command accepts the date, a later layout disables the button again on reaching it.
            DateTime newDate = SelectedDate.AddDays(-1);
            SetDateInModel(newDate);
        }

        private void SetDateInModel(DateTime date)
        {
            // When the command is null or CanExecute returns false, the date change is dropped
            // silently.
            if (SelectDateCommand?.CanExecute(date) ?? false)
            {
                SelectDateCommand?.Execute(date);
            }
        }
    }
}
