/*
 * Renders the Android home carousel page by layering native overlay views on top of the carousel:
 * a regular header, an edit-mode header, a date/location strip, two edge drag zones, a
 * last-refresh label, a save button and a bottom tab bar. OnElementChanged builds each overlay
 * once, wires its handlers, adds it as a child and then pushes every current page value through
 * UpdateAllProperties. OnElementPropertyChanged then copies single bindable-property changes onto
 * the matching overlay, and toggling edit mode cross-fades the two headers with two reused
 * ValueAnimators. LayoutPageControls places every overlay in pixels from dp sizes times display
 * density, and Dispose detaches handlers and removes and disposes each overlay.
 */
using Android.Animation;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Views;
using Android.Widget;
using static RealTime.Resources.AppResources;
using System;
using System.ComponentModel;
using Common.UI.Droid.CustomControlRenderers;
using Common.UI.Pages;
using RealTime.Droid.Views;
using RealTime.Models;
using RealTime.Pages.Home.Android;
using TabBarView = RealTime.Droid.Views.TabBarView;
using Common.Infrastructure.Extensions;
using Xamarin.Forms.Platform.Android;
using Environment = System.Environment;

[assembly: Xamarin.Forms.ExportRenderer(typeof(RealTime.Pages.Home.Android.HomePage), typeof(RealTime.Droid.CustomControlRenderers.HomeCarouselPageRenderer))]

namespace RealTime.Droid.CustomControlRenderers
{
    public class HomeCarouselPageRenderer : ExtendedCarouselPageRenderer
    {
        /// <summary>
        /// Horizontal padding in dp, from 10.OnDevice(20). It is used both as the refresh label's
        /// right padding and in the width test in SetLastRefreshTime, always multiplied by display
        /// density.
        /// </summary>
        private static readonly int _refreshAtPadding = 10.OnDevice(20);

        private HeaderView _headerView;
        private EditModeHeaderView _editModeHeaderView;
        private DateLocationView _dateLocationView;
        private View _leftNavigationView;
        private View _rightNavigationView;
        private TextView _lastRefreshTimeTextView;
        private TabBarView _bottomMenuView;
        /// <summary>
        /// Both header animators are created once and reused for every edit-mode toggle. Their
        /// durations and float ranges are reset before each run.
        /// </summary>
        private ValueAnimator _editModeHeaderAnimator;
        private ValueAnimator _regularHeaderAnimator;
        private TextView _saveTextView;
        private LinearLayout _saveLinearLayout;

        public HomeCarouselPageRenderer(Context context)
            : base(context)
        {
        }

        /// <summary>
        /// Null when the element is not a HomePage. Most members dereference it without a check, so
        /// they assume a HomePage element.
        /// </summary>
        protected HomePage HomeCarouselPage => Element as HomePage;

        /// <summary>
        /// Bottom menu height in dp, or zero when the menu is hidden. At zero the refresh label and
        /// the bottom menu rectangle collapse onto the bottom edge in LayoutPageControls.
        /// </summary>
        private int BottomMenuHeight => HomeCarouselPage.IsBottomMenuVisible ? Constants.BottomMenuHeight : 0;

        protected override void OnElementChanged(Xamarin.Forms.Platform.Android.ElementChangedEventArgs<Xamarin.Forms.CarouselPage> e)
        {
            base.OnElementChanged(e);

            var inflater = (Context.GetSystemService(Context.LayoutInflaterService) as LayoutInflater);

            // Inflating with a null root means the XML root's layout params are not applied. Every
            // overlay is instead positioned by hand in LayoutPageControls.
            _headerView = inflater.Inflate(Resource.Layout.HeaderView, null) as HeaderView;
            _headerView.BringToFront();

            _editModeHeaderView = inflater.Inflate(Resource.Layout.EditHeaderView, null) as EditModeHeaderView;
            _editModeHeaderView.BringToFront();

            // Chooses which header starts visible without animation. Later switches go through the
            // animators in OnElementPropertyChanged.
            if (HomeCarouselPage.EditModeEnabled)
            {
                _headerView.Visibility = ViewStates.Invisible;
                _editModeHeaderView.Visibility = ViewStates.Visible;

                _editModeHeaderView.EditMetricsCommand = HomeCarouselPage?.EditMetricsCommand;
            }
            else
            {
                _editModeHeaderView.Visibility = ViewStates.Invisible;
                _headerView.Visibility = ViewStates.Visible;
            }

            _dateLocationView = inflater.Inflate(Resource.Layout.DateLocationView, null) as DateLocationView;

            _dateLocationView.IsDateHidden = HomeCarouselPage.IsDateHidden;
            // Date picking is allowed only when date editing is enabled and edit mode is off. The
            // same expression is recomputed wherever either flag can change.
            _dateLocationView.CanPickDate = HomeCarouselPage.EditDateEnabled && !HomeCarouselPage.EditModeEnabled;

            _dateLocationView.BringToFront();

            // Plain views with no content, laid out 30dp wide along each side edge, that only
            // receive drag events for carousel navigation.
            _leftNavigationView = new View(Context);
            _leftNavigationView.Drag += LeftDragHandler;

            _rightNavigationView = new View(Context);
            _rightNavigationView.Drag += RightDragHandler;

            _lastRefreshTimeTextView = inflater.Inflate(Resource.Layout.LastRefreshTimeTextView, null) as TextView;
            _lastRefreshTimeTextView.BringToFront();
            _lastRefreshTimeTextView.Click += OnLastRefreshTimeClick;

            using (var saveButtonBackgroundDrawable = new GradientDrawable())
            {
                saveButtonBackgroundDrawable.SetColor(Common.Resources.AppResources.Colors.Teal400.ToAndroid().ToArgb());

                _saveTextView = new TextView(Context)
                {
                    LayoutParameters = new LinearLayout.LayoutParams(
                        ViewGroup.LayoutParams.MatchParent,
                        ViewGroup.LayoutParams.WrapContent),
                    Gravity = GravityFlags.Center,
                    Text = "Save",
                };

                // Starts Gone and becomes visible only in edit mode, through UpdateAllProperties
                // or the edit-mode toggle.
                _saveLinearLayout = new LinearLayout(Context)
                {
                    Background = saveButtonBackgroundDrawable,
                    Orientation = Orientation.Vertical,
                    Visibility = ViewStates.Gone,
                };

                _saveTextView.SetLines(1);
                _saveTextView.SetTextColor(Styles.ButtonMain.Text.ToAndroid());
                _saveTextView.SetTextSize(Android.Util.ComplexUnitType.Sp, Styles.ButtonMain.FontSize);

                _saveLinearLayout.AddView(_saveTextView);

                // Called only after _saveLinearLayout exists, because it writes that layout's
                // Enabled and Alpha.
                SetSaveButtonEnabledFlag();
            }

            _saveLinearLayout.BringToFront();
            _saveLinearLayout.Click += SaveButtonHandler;

            _bottomMenuView = new TabBarView(Context);
            _bottomMenuView.UpdateTabs(HomeCarouselPage.TabsSource);
            _bottomMenuView.BringToFront();

            // Only phones get a fixed 12sp size; other idioms keep the inflated text size.
            if (Xamarin.Forms.Device.Idiom == Xamarin.Forms.TargetIdiom.Phone)
            {
                _lastRefreshTimeTextView.SetTextSize(Android.Util.ComplexUnitType.Sp, 12);
            }

            // Must run after the text size is set, because SetLastRefreshTime measures the text
            // with the view's Paint to decide whether it fits on one line.
            SetLastRefreshTime();

            Drag += ShowInitialFrame;

            // Children added later draw above earlier ones, so the bottom menu ends up above the
            // save button and both headers sit at the bottom of the overlay stack.
            AddView(_headerView);
            AddView(_editModeHeaderView);
            AddView(_dateLocationView);
            AddView(_leftNavigationView);
            AddView(_rightNavigationView);
            AddView(_lastRefreshTimeTextView);
            AddView(_saveLinearLayout);
            AddView(_bottomMenuView);

            // Raises the base class's activity view above all overlays added just before.
            ActivityView.BringToFront();

            // Created with no values; SetFloatValues supplies the range on each toggle before the
            // set starts.
            _editModeHeaderAnimator = ValueAnimator.OfFloat();
            _editModeHeaderAnimator.Update += UpdateEditModeHeaderAlphaHandler;
            _editModeHeaderAnimator.AnimationStart += EditModeHeaderAnimationStartHandler;
            _editModeHeaderAnimator.AnimationEnd += EditModeHeaderAnimationEndHandler;

            _regularHeaderAnimator = ValueAnimator.OfFloat();
            _regularHeaderAnimator.Update += UpdateRegularHeaderAlphaHandler;
            _regularHeaderAnimator.AnimationStart += RegularHeaderAnimationStartHandler;
            _regularHeaderAnimator.AnimationEnd += RegularHeaderAnimationEndHandler;

            inflater.Dispose();
            inflater = null;

            // Syncs every overlay with the page's current values and lays them out once all views
            // exist.
            UpdateAllProperties();
        }

        protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs eventArgs)
        {
            base.OnElementPropertyChanged(sender, eventArgs);

            if (eventArgs == null)
            {
                throw new ArgumentNullException(nameof(eventArgs));
            }
            else if (eventArgs.PropertyName == HomePage.EditModeEnabledProperty.PropertyName)
            {
                _dateLocationView.CanPickDate = HomeCarouselPage.EditDateEnabled && !HomeCarouselPage.EditModeEnabled;

                // Entering edit mode fades the regular header 1→0 over 250ms, then the edit header
                // 0→1 over 250ms, 500ms in total. Leaving fades the edit header 1→0 over 500ms,
                // then the regular header 0→1 over 250ms, 750ms in total. The start handlers make
                // each header visible before it fades, and the end handlers set the final
                // visibility from EditModeEnabled as it stands when each animation ends.
                using (var animationSet = new AnimatorSet())
                {
                    if (HomeCarouselPage.EditModeEnabled)
                    {
                        _regularHeaderAnimator.SetDuration(250);
                        _editModeHeaderAnimator.SetDuration(250);

                        _regularHeaderAnimator.SetFloatValues(1, 0);
                        _editModeHeaderAnimator.SetFloatValues(0, 1);

                        animationSet.PlaySequentially(_regularHeaderAnimator, _editModeHeaderAnimator);

                        // The other overlays switch at once, without animation, using the same
                        // rules as UpdateAllProperties.
                        _lastRefreshTimeTextView.Visibility = ViewStates.Gone;
                        _dateLocationView.Visibility = ViewStates.Gone;
                        _saveLinearLayout.Visibility = ViewStates.Visible;
                        _bottomMenuView.Visibility = ViewStates.Gone;
                    }
                    else
                    {
                        _editModeHeaderAnimator.SetDuration(500);
                        _regularHeaderAnimator.SetDuration(250);

                        _editModeHeaderAnimator.SetFloatValues(1, 0);
                        _regularHeaderAnimator.SetFloatValues(0, 1);

                        animationSet.PlaySequentially(_editModeHeaderAnimator, _regularHeaderAnimator);

                        _lastRefreshTimeTextView.Visibility = ViewStates.Visible;
                        _dateLocationView.Visibility = ViewStates.Visible;
                        _saveLinearLayout.Visibility = ViewStates.Gone;
                        _bottomMenuView.Visibility = HomeCarouselPage.IsBottomMenuVisible ? ViewStates.Visible : ViewStates.Gone;
                    }

                    animationSet.Start();
                }
            }
            else if (eventArgs.PropertyName == HomePage.SelectedDateProperty.PropertyName)
            {
                _dateLocationView.SelectedDate = HomeCarouselPage.SelectedDate;
            }
            else if (eventArgs.PropertyName == HomePage.LocationNameProperty.PropertyName)
            {
                _dateLocationView.LocationName = HomeCarouselPage.LocationName;
                // The choose button follows the app-wide consolidated-view setting, which is
                // re-read whenever the location name changes.
                _headerView.ChangeChooseButtonVisibility(AppSettings.Instance.IsConsolidatedView);
            }
            else if (eventArgs.PropertyName == HomePage.LastRefreshTimeProperty.PropertyName)
            {
                SetLastRefreshTime();
            }
            else if (eventArgs.PropertyName == HomePage.EditDateEnabledProperty.PropertyName)
            {
                _dateLocationView.CanPickDate = HomeCarouselPage.EditDateEnabled && !HomeCarouselPage.EditModeEnabled;

                // Relaid out after the date-picking flag changes.
                LayoutPageControls();
            }
            else if (eventArgs.PropertyName == HomePage.DiscardChangesCommandProperty.PropertyName)
            {
                _editModeHeaderView.BackCommand = HomeCarouselPage.DiscardChangesCommand;
            }
            else if (eventArgs.PropertyName == HomePage.RefreshCommandProperty.PropertyName)
            {
                _headerView.RefreshCommand = HomeCarouselPage.RefreshCommand;
            }
            else if (eventArgs.PropertyName == HomePage.ShowMasterCommandProperty.PropertyName)
            {
                _headerView.ShowMasterCommand = HomeCarouselPage.ShowMasterCommand;
            }
            else if (eventArgs.PropertyName == HomePage.OnDateSelectedCommandProperty.PropertyName)
            {
                _dateLocationView.SelectDateCommand = HomeCarouselPage.OnDateSelectedCommand;
            }
            else if (eventArgs.PropertyName == HomePage.ChooseNodeCommandProperty.PropertyName)
            {
                SetChooseNodeCommand();
            }
            else if (eventArgs.PropertyName == HomePage.IsSaveButtonEnabledProperty.PropertyName)
            {
                SetSaveButtonEnabledFlag();
            }
            else if (eventArgs.PropertyName == HomePage.IsBottomMenuVisibleProperty.PropertyName)
            {
                _bottomMenuView.Visibility = HomeCarouselPage.IsBottomMenuVisible ? ViewStates.Visible : ViewStates.Gone;
            }
            else if (eventArgs.PropertyName == HomePage.TabsSourceProperty.PropertyName)
            {
                _bottomMenuView.UpdateTabs(HomeCarouselPage.TabsSource);
            }
            else if (eventArgs.PropertyName == HomePage.IsDateHiddenProperty.PropertyName)
            {
                _dateLocationView.IsDateHidden = HomeCarouselPage.IsDateHidden;
                // Relaid out because hiding the date can change the date/location strip's content.
                LayoutPageControls();
            }
        }

        /// <summary>
        /// Converts dp sizes to pixels with density. For example, at density 3 with HeaderHeight
        /// 56, both headers span 0..168px, and the date strip runs from 168px down to (56 +
        /// DateLocationFrameHeight) * 3, inset from each side by the 10.OnDevice(20) dp value. The
        /// refresh label takes the rightmost quarter, from 3/4 of the width (810px of 1080) plus a
        /// 10.OnDevice(0) dp offset. It stands 34.OnDevice(42) dp tall and sits just above the
        /// bottom menu, or on the bottom edge when the menu is hidden.
        /// </summary>
        protected override void LayoutPageControls()
        {
            base.LayoutPageControls();

            var density = Resources.DisplayMetrics.Density;
            _editModeHeaderView.Layout(0, 0, MeasuredWidth, (int)(HomeCarouselPage.HeaderHeight * density));
            _headerView.Layout(0, 0, MeasuredWidth, (int)(HomeCarouselPage.HeaderHeight * density));
            _dateLocationView.Layout((int)(10.OnDevice(20) * density), (int)(HomeCarouselPage.HeaderHeight * density), MeasuredWidth - (int)(10.OnDevice(20) * density), (int)((HomeCarouselPage.HeaderHeight + HomePage.DateLocationFrameHeight) * density));
            _leftNavigationView.Layout(0, 0, (int)(30 * density), MeasuredHeight);
            _rightNavigationView.Layout(MeasuredWidth - (int)(30 * density), 0, MeasuredWidth, MeasuredHeight);
            _lastRefreshTimeTextView.Layout(MeasuredWidth * 3 / 4 + (int)(10.OnDevice(0) * density), MeasuredHeight - (int)((BottomMenuHeight + 34.OnDevice(42)) * density), MeasuredWidth, MeasuredHeight - (int)(density * BottomMenuHeight));
            _saveLinearLayout.Layout(0, MeasuredHeight - (int)(density * Styles.ButtonMain.HeightRequest), MeasuredWidth, MeasuredHeight);
            // Measure(0, 0) passes unspecified specs, so the text view reports its natural size.
            // That size then centers it inside the save container, whose Width and Height were set
            // by the Layout call just above. For example, a 1080x144 container and 120x48 text
            // give the rectangle 480,48 to 600,96.
            _saveTextView.Measure(0, 0);
            _saveTextView.Layout((_saveLinearLayout.Width - (_saveTextView.MeasuredWidth)) / 2, (_saveLinearLayout.Height - (_saveTextView.MeasuredHeight)) / 2,
                (_saveLinearLayout.Width + (_saveTextView.MeasuredWidth)) / 2,
                (_saveLinearLayout.Height + (_saveTextView.MeasuredHeight)) / 2);
            // Zero-height when the bottom menu is hidden, since BottomMenuHeight is then 0.
            _bottomMenuView.Layout(0, MeasuredHeight - (int)(density * BottomMenuHeight), MeasuredWidth, MeasuredHeight);
        }

        protected override void Dispose(bool disposing)
        {
            // Each block unhooks handlers before disposing and nulls the field, so a second call
            // skips views already released. The base class is disposed last.
            if (disposing)
            {
                if (_headerView != null)
                {
                    RemoveView(_headerView);
                    _headerView.Dispose();
                    _headerView = null;
                }

                if (_editModeHeaderView != null)
                {
                    RemoveView(_editModeHeaderView);
                    _editModeHeaderView.Dispose();
                    _editModeHeaderView = null;
                }

                if (_dateLocationView != null)
                {
                    RemoveView(_dateLocationView);
                    _dateLocationView.Dispose();
                    _dateLocationView = null;
                }

                if (_leftNavigationView != null)
                {
                    _leftNavigationView.Drag -= LeftDragHandler;

                    RemoveView(_leftNavigationView);
                    _leftNavigationView.Dispose();
                    _leftNavigationView = null;
                }

                if (_rightNavigationView != null)
                {
                    _rightNavigationView.Drag -= RightDragHandler;

                    RemoveView(_rightNavigationView);
                    _rightNavigationView.Dispose();
                    _rightNavigationView = null;
                }

                if (_editModeHeaderAnimator != null)
                {
                    _editModeHeaderAnimator.Update -= UpdateEditModeHeaderAlphaHandler;
                    _editModeHeaderAnimator.AnimationStart -= EditModeHeaderAnimationStartHandler;
                    _editModeHeaderAnimator.AnimationEnd -= EditModeHeaderAnimationEndHandler;
                    _editModeHeaderAnimator.Dispose();
                    _editModeHeaderAnimator = null;
                }

                if (_regularHeaderAnimator != null)
                {
                    _regularHeaderAnimator.Update -= UpdateRegularHeaderAlphaHandler;
                    _regularHeaderAnimator.AnimationStart -= RegularHeaderAnimationStartHandler;
                    _regularHeaderAnimator.AnimationEnd -= RegularHeaderAnimationEndHandler;
                    _regularHeaderAnimator.Dispose();
                    _regularHeaderAnimator = null;
                }

                if (_lastRefreshTimeTextView != null)
                {
                    _lastRefreshTimeTextView.Click -= OnLastRefreshTimeClick;
                    
                    RemoveView(_lastRefreshTimeTextView);
                    _lastRefreshTimeTextView.Dispose();
                    _lastRefreshTimeTextView = null;
                }

                if (_bottomMenuView != null)
                {
                    RemoveView(_bottomMenuView);
                    _bottomMenuView.Dispose();
                    _bottomMenuView = null;
                }

                if (_saveLinearLayout != null)
                {
                    // The save text view is detached from its own container before that container
                    // is removed from the renderer.
                    if (_saveTextView != null)
                    {
                        _saveLinearLayout.RemoveView(_saveTextView);
                        _saveTextView.Dispose();
                        _saveTextView = null;
                    }

                    _saveLinearLayout.Click -= SaveButtonHandler;

                    RemoveView(_saveLinearLayout);
                    _saveLinearLayout.Dispose();
                    _saveLinearLayout = null;
                }

                Drag -= ShowInitialFrame;
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Acts only when a drag ends. It expects the drag's local state to be a DragableView,
        /// returns it to EditMode and makes it visible again.
        /// </summary>
        private static void ShowInitialFrame(object sender, DragEventArgs e)
        {
            if (e.Event.Action == DragAction.Ended)
            {
                var state = e.Event.LocalState as DragableView;
                state.State = DragableFrameState.EditMode;
                state.Visibility = ViewStates.Visible;
            }
        }

        /// <summary>
        /// Each Location event while the pointer is over the left edge zone re-checks
        /// CanExecute(false) and may execute the navigation command again. Every other event, or a
        /// command that can't run, falls through to ShowInitialFrame, which reacts only to Ended.
        /// </summary>
        private void LeftDragHandler(object sender, DragEventArgs e)
        {
            if (e.Event.Action == DragAction.Location)
            {
                if (HomeCarouselPage.CarouselNavigationCommand != null &&
                    HomeCarouselPage.CarouselNavigationCommand.CanExecute(false))
                {
                    HomeCarouselPage.CarouselNavigationCommand.Execute(false);
                    return;
                }
            }

            ShowInitialFrame(sender, e);
        }

        /// <summary>
        /// Mirrors LeftDragHandler for the right edge, passing true to the navigation command.
        /// </summary>
        private void RightDragHandler(object sender, DragEventArgs e)
        {
            if (e.Event.Action == DragAction.Location)
            {
                if (HomeCarouselPage.CarouselNavigationCommand != null &&
                    HomeCarouselPage.CarouselNavigationCommand.CanExecute(true))
                {
                    HomeCarouselPage.CarouselNavigationCommand.Execute(true);
                    return;
                }
            }

            ShowInitialFrame(sender, e);
        }

        private void SaveButtonHandler(object sender, EventArgs e)
        {
            // Evaluates to false when the page or its apply command is missing, so the click then
            // does nothing.
            if (HomeCarouselPage?.ApplyChangesCommand?.CanExecute(null) ?? false)
            {
                HomeCarouselPage.ApplyChangesCommand.Execute(null);
            }
        }

        private void UpdateEditModeHeaderAlphaHandler(object sender, ValueAnimator.AnimatorUpdateEventArgs e)
        {
            // The cast holds because both animators are built with OfFloat.
            _editModeHeaderView.Alpha = (float)e.Animation.AnimatedValue;
        }

        private void UpdateRegularHeaderAlphaHandler(object sender, ValueAnimator.AnimatorUpdateEventArgs e)
        {
            _headerView.Alpha = (float)e.Animation.AnimatedValue;
        }

        private void EditModeHeaderAnimationStartHandler(object sender, EventArgs e)
        {
            _editModeHeaderView.Visibility = ViewStates.Visible;
        }

        private void RegularHeaderAnimationStartHandler(object sender, EventArgs e)
        {
            _headerView.Visibility = ViewStates.Visible;
        }

        /// <summary>
        /// Gone rather than Invisible once edit mode is off, so the hidden header takes no space
        /// after the fade.
        /// </summary>
        private void EditModeHeaderAnimationEndHandler(object sender, EventArgs e)
        {
            _editModeHeaderView.Visibility = HomeCarouselPage.EditModeEnabled ? ViewStates.Visible : ViewStates.Gone;
        }

        /// <summary>
        /// Follows EditModeEnabled at the moment the fade ends, so a mode flip during the animation
        /// still leaves the right header visible.
        /// </summary>
        private void RegularHeaderAnimationEndHandler(object sender, EventArgs e)
        {
            _headerView.Visibility = HomeCarouselPage.EditModeEnabled ? ViewStates.Gone : ViewStates.Visible;
        }

        /// <summary>
        /// Strips line breaks and measures the single-line width plus right padding in pixels, then
        /// compares it with a quarter of the screen width, the column the label occupies. For
        /// example, with WidthPixels 1080 the limit is 270px. At density 3 with padding 10 (30px),
        /// text measuring 250px gives 280 &gt; 270, so the original multi-line text is kept. Text
        /// that fits is shown on one line with an extra top padding of 0.OnDevice(6) dp.
        /// </summary>
        private void SetLastRefreshTime()
        {
            var source = HomeCarouselPage.LastRefreshTime.Replace(Environment.NewLine, string.Empty, StringComparison.InvariantCulture);

            var topOffset = 0.0d;
            if ((_lastRefreshTimeTextView.Paint.MeasureText(source) + (_refreshAtPadding * Resources.DisplayMetrics.Density)) > Resources.DisplayMetrics.WidthPixels / 4d)
            {
                _lastRefreshTimeTextView.Text = HomeCarouselPage.LastRefreshTime;
            }
            else
            {
                topOffset = 0.OnDevice(6) * Resources.DisplayMetrics.Density;

                _lastRefreshTimeTextView.Text = source;
            }

            _lastRefreshTimeTextView.SetPadding(0, (int)topOffset, (int)(_refreshAtPadding * Resources.DisplayMetrics.Density), 0);
        }

        /// <summary>
        /// Tapping the label runs the same refresh command the header uses; nothing happens when
        /// that command is null.
        /// </summary>
        private void OnLastRefreshTimeClick(object sender, EventArgs e)
        {
            HomeCarouselPage.RefreshCommand?.Execute(null);
        }

        private void SetChooseNodeCommand()
        {
            _headerView.ChooseNodeCommand = HomeCarouselPage.ChooseNodeCommand;
        }

        /// <summary>
        /// A disabled button is dimmed to 60% opacity; the click handler still checks CanExecute on
        /// its own.
        /// </summary>
        private void SetSaveButtonEnabledFlag()
        {
            _saveLinearLayout.Enabled = HomeCarouselPage.IsSaveButtonEnabled;
            _saveLinearLayout.Alpha = HomeCarouselPage.IsSaveButtonEnabled ? 1f : 0.6f;
        }

        /// <summary>
        /// Applies every tracked page property at once, without animations, so the overlays match
        /// the page right after creation. The refresh text is set before LayoutPageControls, so the
        /// label's size and padding are current when it is placed.
        /// </summary>
        private void UpdateAllProperties()
        {
            _dateLocationView.CanPickDate = HomeCarouselPage.EditDateEnabled && !HomeCarouselPage.EditModeEnabled;

            if (HomeCarouselPage.EditModeEnabled)
            {
                _lastRefreshTimeTextView.Visibility = ViewStates.Gone;
                _dateLocationView.Visibility = ViewStates.Gone;
                _saveLinearLayout.Visibility = ViewStates.Visible;
                _bottomMenuView.Visibility = ViewStates.Gone;
            }
            else
            {
                _lastRefreshTimeTextView.Visibility = ViewStates.Visible;
                _dateLocationView.Visibility = ViewStates.Visible;
                _saveLinearLayout.Visibility = ViewStates.Gone;
                _bottomMenuView.Visibility = HomeCarouselPage.IsBottomMenuVisible ? ViewStates.Visible : ViewStates.Gone;
            }

            _dateLocationView.SelectedDate = HomeCarouselPage.SelectedDate;
            _dateLocationView.LocationName = HomeCarouselPage.LocationName;
            _headerView.ChangeChooseButtonVisibility(AppSettings.Instance.IsConsolidatedView);
            SetLastRefreshTime();

            _dateLocationView.CanPickDate = HomeCarouselPage.EditDateEnabled && !HomeCarouselPage.EditModeEnabled;

            LayoutPageControls();

            _editModeHeaderView.BackCommand = HomeCarouselPage.DiscardChangesCommand;
            _headerView.RefreshCommand = HomeCarouselPage.RefreshCommand;
            _headerView.ShowMasterCommand = HomeCarouselPage.ShowMasterCommand;
            _dateLocationView.SelectDateCommand = HomeCarouselPage.OnDateSelectedCommand;

            SetChooseNodeCommand();

            SetSaveButtonEnabledFlag();

            _bottomMenuView.Visibility = HomeCarouselPage.IsBottomMenuVisible ? ViewStates.Visible : ViewStates.Gone;

            _bottomMenuView.UpdateTabs(HomeCarouselPage.TabsSource);
            _editModeHeaderView.EditMetricsCommand = HomeCarouselPage.EditMetricsCommand;
        }
    }
}
