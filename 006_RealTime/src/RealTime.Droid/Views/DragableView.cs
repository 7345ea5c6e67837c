/*
 * A dashboard tile, built entirely in code, shows one metric in one of several states. It forwards
 * taps, long presses, delete and colour clicks, and drag-and-drop reordering to the ICommand
 * properties a caller assigns. The constructors build the child view tree once. SetFrameState then
 * sets which parts are visible and the colours for a state and a model, without side effects. The
 * State setter applies the short-lived drag visuals and can start a drag. Handlers are hooked on
 * attach and unhooked on detach. During a drag the dragged tile passes itself as local state, so
 * the tile it is dropped on can build FrameMoveArgs from both order numbers.
 */
using System;
using System.Globalization;
using System.Windows.Input;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Runtime;
using Android.Text;
using Android.Util;
using Android.Views;
using Android.Widget;
using AndroidX.Core.Content;
using Common.Infrastructure.Extensions;
using Common.UI.Droid.Helpers;
using OxyPlot.Xamarin.Android;
using RealTime.ViewModels.Home;
using RealTime.ViewModels.PlotModels;
using Xamarin.Forms.Platform.Android;

namespace RealTime.Droid.Views
{
	public class DragableView : RelativeLayout
	{
		/// <summary>
		/// Label of the plain-text clip that carries the order number; drop handling identifies the
		/// dragged tile through LocalState rather than by reading this clip.
		/// </summary>
		private const string ClipDataTitle = "Order Number";
		/// <summary>
		/// Background used whenever SetFrameState gets a model and the state is not RegularMode.
		/// </summary>
		private static readonly Color EditModeFrameColor = Common.Resources.AppResources.Colors.Navi800.ToAndroid();

		/// <summary>
		/// Backing field that SetFrameState writes directly, so the side effects in the State
		/// setter are skipped there.
		/// </summary>
		private DragableFrameState _state;
		/// <summary>
		/// Last colour applied through BackgroundMainColor; entering EditMode reapplies it after
		/// the colour filters added by Dragged or Overlapped.
		/// </summary>
		private Color _frameMainColor;
		private Space _space;
		private GradientDrawable _backgroundDrawable;
		private GradientDrawable _colorDrawable;
		private GradientDrawable _headerDrawable;
		private RelativeLayout _dragableFrame;
		private LinearLayout _labelsLinearLayout;
		private LinearLayout _editLinearLayout;
		private LinearLayout _headerLinearLayout;
		private TextView _titleTextView;
		private TextView _mainTextView;
		private TextView _headerNameTextView;
		private TextView _headerValueTextView;
		private TextView _plusTextView;
		private TextView _addNewMetricTextView;
		private View _colorView;
		private View _deleteButton;
		private PlotView _plotView;

		/// <summary>
		/// Multiplier from dp to pixels for this display.
		/// </summary>
		private float Density => Resources.DisplayMetrics.Density;

		public ICommand FrameTapCommand { get; set; }

		public ICommand FrameLongPressCommand { get; set; }

		public ICommand FrameDeleteCommand { get; set; }

		public ICommand FrameMoveCommand { get; set; }

		public ICommand FrameAddCommand { get; set; }

		public ICommand FrameChangeColorCommand { get; set; }

		/// <summary>
		/// Every constructor builds the view tree, so the child fields are set before attach and
		/// before any SetFrameState call, whichever way the view is created.
		/// </summary>
		public DragableView(Context context) : base(context)
		{
			Initialize(context);
		}

		public DragableView(Context context, IAttributeSet attrs) : base(context, attrs)
		{
			Initialize(context);
		}

		public DragableView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
		{
			Initialize(context);
		}

		protected override void OnAttachedToWindow()
		{
			base.OnAttachedToWindow();

			// Subscribing here, paired with unsubscribing on detach, keeps handlers from stacking
			// when the view is attached more than once. The plot gets the same click handlers so
			// taps on the chart act like taps on the frame.
			_deleteButton.Click += DeleteButtonClickHandler;
			_colorView.Click += ColorViewClickHandler;
			_dragableFrame.Click += FrameClickHandler;
			_dragableFrame.LongClick += FrameLondClickHandler;
			_plotView.Click += FrameClickHandler;
			_plotView.LongClick += FrameLondClickHandler;
			// Listening for drag events on the whole tile makes every tile a possible drop target.
			Drag += DragHandler;
		}

		protected override void OnDetachedFromWindow()
		{
			_deleteButton.Click -= DeleteButtonClickHandler;
			_colorView.Click -= ColorViewClickHandler;
			_dragableFrame.Click -= FrameClickHandler;
			_dragableFrame.LongClick -= FrameLondClickHandler;
			_plotView.Click -= FrameClickHandler;
			_plotView.LongClick -= FrameLondClickHandler;
			Drag -= DragHandler;

			base.OnDetachedFromWindow();
		}

		public int OrderNumber { get; set; }

		public int MetricId { get; set; }

		/// <summary>
		/// Only Dragged, Overlapped and EditMode have side effects here; any other value is just
		/// stored.
		/// </summary>
		public DragableFrameState State
		{
			get => _state;
			set
			{
				_state = value;

				switch (_state)
				{
					case DragableFrameState.Dragged:
						_editLinearLayout.Visibility = ViewStates.Gone;
						// The filter multiplies each RGB channel by 255/255 and then adds 0x64
						// (100), which lightens the tile. A red channel of 200 becomes 255 after
						// clamping, and 40 becomes 140. The using block releases the managed
						// filter wrapper after it is applied.
						using (var colorFilter = new LightingColorFilter(0xFFFFFF, 0x646464))
							_backgroundDrawable.SetColorFilter(colorFilter);

						// Older platforms also get partial transparency, 155 of 255.
						if (Build.VERSION.SdkInt < BuildVersionCodes.Lollipop)
							_backgroundDrawable.Alpha = 155;

#pragma warning disable 618
						if (Build.VERSION.SdkInt < BuildVersionCodes.N)
							StartDrag(new ClipData(ClipDataTitle, new[] { ClipDescription.MimetypeTextPlain }, new ClipData.Item(OrderNumber.ToString(CultureInfo.InvariantCulture))),
								new DragShadowBuilder(this),
								this,
								0);
						else
							StartDragAndDrop(new ClipData(ClipDataTitle, new[] { ClipDescription.MimetypeTextPlain }, new ClipData.Item(OrderNumber.ToString(CultureInfo.InvariantCulture))),
								new DragShadowBuilder(this),
								this,
								0);
#pragma warning restore 618

						// The original tile is hidden so only the drag shadow shows; DragHandler
						// makes it visible again on Ended.
						Visibility = ViewStates.Invisible;
						break;

					case DragableFrameState.Overlapped:
						_editLinearLayout.Visibility = ViewStates.Gone;
						// Multiplying by light gray darkens the tile under the drag.
						_backgroundDrawable.SetColorFilter(Color.LightGray, PorterDuff.Mode.Multiply);
						break;

					case DragableFrameState.EditMode:
						_editLinearLayout.Visibility = ViewStates.Visible;
						// Reapplies the stored base colour and drops any filter left from Dragged
						// or Overlapped.
						_backgroundDrawable.SetColor(_frameMainColor);
						_backgroundDrawable.ClearColorFilter();

						if (Build.VERSION.SdkInt < BuildVersionCodes.Lollipop)
							_backgroundDrawable.Alpha = 255;
						break;
				}
			}
		}

		/// <summary>
		/// Write-only property; it keeps the colour in _frameMainColor so EditMode can restore it
		/// later.
		/// </summary>
		private int BackgroundMainColor
		{
			set
			{
				_frameMainColor = new Color(value);
				_backgroundDrawable.SetColor(value);
				_backgroundDrawable.InvalidateSelf();
			}
		}

		/// <summary>
		/// Computes each part's visibility from the state and detailed flag. For example, detailed
		/// RegularMode shows the header and plot and hides the labels, title and subtitle. EditMode
		/// shows labels, the subtitle and the edit bar. Hidden collapses the whole tile.
		/// </summary>
		public void SetFrameState(DragableFrameState newState, HomeMetricModel model, bool isDetailedMode = false)
		{
			// Main View State
			Visibility = newState != DragableFrameState.Hidden ? ViewStates.Visible : ViewStates.Gone;

			// Content State
			_labelsLinearLayout.Visibility = isDetailedMode && newState == DragableFrameState.RegularMode ? ViewStates.Gone : ViewStates.Visible;
			_editLinearLayout.Visibility = newState == DragableFrameState.EditMode ? ViewStates.Visible : ViewStates.Gone;
			_headerLinearLayout.Visibility = isDetailedMode && newState == DragableFrameState.RegularMode ? ViewStates.Visible : ViewStates.Gone;
			_plotView.Visibility = _headerLinearLayout.Visibility;
			_plusTextView.Visibility = newState == DragableFrameState.AddItemMode ? ViewStates.Visible : ViewStates.Gone;
			_addNewMetricTextView.Visibility = _plusTextView.Visibility;
			_mainTextView.Visibility = (newState == DragableFrameState.RegularMode && !isDetailedMode) || newState == DragableFrameState.EditMode ? ViewStates.Visible : ViewStates.Gone;
			_titleTextView.Visibility = newState == DragableFrameState.RegularMode && !isDetailedMode ? ViewStates.Visible : ViewStates.Gone;

			if (model != null)
			{
				// Only RegularMode uses the metric's own colour as background; other states use
				// the shared edit colour.
				BackgroundMainColor = newState == DragableFrameState.RegularMode
					? model.Color.ToAndroid()
					: EditModeFrameColor;
				
				// Force update drawable
				_colorDrawable.SetColor(model.Color.ToAndroid());

				_titleTextView.Text = model.Title;
				_mainTextView.Text = model.Subtitle;
				// The header swaps the fields: the name shows Subtitle and the value shows Title.
				_headerNameTextView.Text = model.Subtitle;
				_headerValueTextView.Text = model.Title;

				// The plot model is rebuilt from the metric values on every call in detailed
				// RegularMode.
				if (newState == DragableFrameState.RegularMode & isDetailedMode)
				{
					// Set Plot view Model by ViewModel
					_plotView.Model = new HomeMetricPlotModel(model.Values)
					{
						BaseColor = model.Color
					};
				}
			}
			else if (newState == DragableFrameState.AddItemMode)
			{
				// Force update drawable
				BackgroundMainColor = new Color(255, 255, 255, (int) (255 * (15f / 100f)));
			}

			// Assigned directly, so no drag is started and no colour filter is touched.
			_state = newState;
		}

		/// <summary>
		/// Each child wrapper is disposed and set to null; the null checks let a second call skip
		/// what was already released.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (_deleteButton != null)
			{
				_deleteButton.Dispose();
				_deleteButton = null;
			}

			if (_titleTextView != null)
			{
				_titleTextView.Dispose();
				_titleTextView = null;
			}

			if (_mainTextView != null)
			{
				_mainTextView.Dispose();
				_mainTextView = null;
			}

			if (_plusTextView != null)
			{
				_plusTextView.Dispose();
				_plusTextView = null;
			}

			if (_addNewMetricTextView != null)
			{
				_addNewMetricTextView.Dispose();
				_addNewMetricTextView = null;
			}

			if (_labelsLinearLayout != null)
			{
				_labelsLinearLayout.Dispose();
				_labelsLinearLayout = null;
			}

			if (_dragableFrame != null)
			{
				// The background drawable is released together with the frame that owns it.
				_backgroundDrawable.Dispose();
				_dragableFrame.Dispose();
				_backgroundDrawable = null;
				_dragableFrame = null;
			}

			if (_colorView != null)
			{
				_colorView.Dispose();
				_colorView = null;
			}

			if (_space != null)
			{
				_space.Dispose();
				_space = null;
			}

			if (_plotView != null)
			{
				_plotView.Dispose();
				_plotView = null;
			}

			if (_headerLinearLayout != null)
			{
				_headerLinearLayout.Dispose();
				_headerLinearLayout = null;
			}

			if (_editLinearLayout != null)
			{
				_editLinearLayout.Dispose();
				_editLinearLayout = null;
			}

			if (_headerNameTextView != null)
			{
				_headerNameTextView.Dispose();
				_headerNameTextView = null;
			}

			if (_headerValueTextView != null)
			{
				_headerValueTextView.Dispose();
				_headerValueTextView = null;
			}

			if (_colorDrawable != null)
			{
				_colorDrawable.Dispose();
				_colorDrawable = null;
			}

			if (_headerDrawable != null)
			{
				_headerDrawable.Dispose();
				_headerDrawable = null;
			}

			FrameTapCommand = null;
			FrameDeleteCommand = null;
			FrameMoveCommand = null;
			FrameAddCommand = null;
			FrameChangeColorCommand = null;

			base.Dispose(disposing);
		}

		private void Initialize(Context context)
		{
			BuildLayout(context);
		}

		private void BuildLayout(Context context)
		{
			// Layout props values
			var imageButtonSize = (int)(Density * DeviceExtensions.DeviceValue(25));
			var cornerRadius = Density * 10;
			// The cast applies to Density before multiplying, so a density of 2.75 counts as 2 and
			// the margin becomes 2 times the device-specific value.
			var margin = (int)Density * DeviceExtensions.OnDevice(5, 10);

			// Init Views
			_deleteButton = new View(context)
			{
				ContentDescription = GetType().Name + "__deleteButton",
				LayoutParameters = new ViewGroup.LayoutParams(imageButtonSize, imageButtonSize),
				Background = ContextCompat.GetDrawable(context, Resource.Drawable.Image_Remove_Frame)
			};

			_space = new Space(context)
			{
				ContentDescription = GetType().Name + "__space",
				LayoutParameters = new LinearLayout.LayoutParams(0, LayoutParams.MatchParent, 80)
			};

			_colorDrawable = new GradientDrawable();
			// A radius of half the side turns the square swatch into a circle.
			_colorDrawable.SetCornerRadius(imageButtonSize / 2);
			_colorDrawable.SetColor(Color.Gray);

			_colorView = new View(context)
			{
				ContentDescription = GetType().Name + "__colorView",
				LayoutParameters = new ViewGroup.LayoutParams(imageButtonSize, imageButtonSize),
				Background = _colorDrawable
			};

			_backgroundDrawable = new GradientDrawable();
			_backgroundDrawable.SetCornerRadius(cornerRadius);
			_backgroundDrawable.SetColor(Color.Gray);

			// Size and drag frame
			var dragableFrameParams = new LayoutParams(LayoutParams.MatchParent, LayoutParams.MatchParent);
			// The frame fills the tile, minus the same margin on every side.
			dragableFrameParams.AddRule(LayoutRules.CenterHorizontal);
			dragableFrameParams.AddRule(LayoutRules.CenterVertical);
			dragableFrameParams.SetMargins(margin, margin, margin, margin);

			_dragableFrame = new RelativeLayout(context)
			{
				ContentDescription = GetType().Name + "__dragableFrame",
				Clickable = true,
				LayoutParameters = dragableFrameParams,
				Background = _backgroundDrawable
			};

			// Content Frame
			var contentLayoutParams = new LayoutParams(LayoutParams.MatchParent, LayoutParams.WrapContent);
			contentLayoutParams.AddRule(LayoutRules.CenterVertical);

			_labelsLinearLayout = new LinearLayout(context)
			{
				ContentDescription = GetType().Name + "__labelsLinearLayout",
				Orientation = Orientation.Vertical,
				LayoutParameters = contentLayoutParams,
			};
			_labelsLinearLayout.SetPadding(margin, margin, margin, margin);

			// The variable is reused to give the edit bar its own parameters, anchored to the
			// bottom of the frame.
			dragableFrameParams = new LayoutParams(LayoutParams.MatchParent, LayoutParams.WrapContent);
			dragableFrameParams.SetMargins(margin, 0, margin, margin);
			dragableFrameParams.AddRule(LayoutRules.AlignParentBottom);

			_editLinearLayout = new LinearLayout(context)
			{
				ContentDescription = GetType().Name + "__editLinearLayout",
				LayoutParameters = dragableFrameParams,
				Orientation = Orientation.Horizontal
			};

			// Contents
			_titleTextView = new TextView(context)
			{
				ContentDescription = GetType().Name + "__titleTextView",
				LayoutParameters = new LinearLayout.LayoutParams(LayoutParams.MatchParent, LayoutParams.WrapContent),
				Ellipsize = TextUtils.TruncateAt.End,
				Typeface = Typeface.DefaultBold,
				Gravity = GravityFlags.CenterHorizontal
			};
			_titleTextView.SetLines(1);
			_titleTextView.SetTextSize(ComplexUnitType.Sp, DeviceExtensions.DeviceValue(20));
			_titleTextView.SetTextColor(Color.White);

			_mainTextView = new TextView(context)
			{
				ContentDescription = GetType().Name + "__mainTextView",
				LayoutParameters = new LinearLayout.LayoutParams(LayoutParams.MatchParent, LayoutParams.WrapContent),
				Ellipsize = TextUtils.TruncateAt.End,
				Gravity = GravityFlags.CenterHorizontal
			};
			_mainTextView.SetLines(2);
			_mainTextView.SetTextSize(ComplexUnitType.Sp, DeviceExtensions.DeviceValue(12));
			_mainTextView.SetTextColor(Color.White);
			_mainTextView.SetPadding(0, (int)Density * 5, 0, 0);

			_plusTextView = new TextView(Context)
			{
				ContentDescription = GetType().Name + "__plusTextView",
				LayoutParameters = new LinearLayout.LayoutParams(LayoutParams.MatchParent, LayoutParams.WrapContent),
				Ellipsize = TextUtils.TruncateAt.End,
				Gravity = GravityFlags.CenterHorizontal,
				Text = "+"
			};
			_plusTextView.SetTextSize(ComplexUnitType.Sp, DeviceExtensions.DeviceValue(24));
			_plusTextView.SetTextColor(Color.White);

			_headerNameTextView = new TextView(context)
			{
				ContentDescription = GetType().Name + "__headerNameTextView",
				LayoutParameters = new LinearLayout.LayoutParams(0, LayoutParams.WrapContent, 1)
				{
					LeftMargin = DimensionHelper.DpToPx(12),
					TopMargin = DimensionHelper.DpToPx(8),
					BottomMargin = DimensionHelper.DpToPx(8)
				},
				Typeface = Typeface.Default,
				Gravity = GravityFlags.Left,
				Ellipsize = TextUtils.TruncateAt.End
			};
			_headerNameTextView.SetLines(1);
			_headerNameTextView.SetTextSize(ComplexUnitType.Sp, DeviceExtensions.DeviceValue(12));
			_headerNameTextView.SetTextColor(Color.White);

			_headerValueTextView = new TextView(context)
			{
				ContentDescription = GetType().Name + "__headerValueTextView",
				LayoutParameters = new LinearLayout.LayoutParams(LayoutParams.WrapContent, LayoutParams.WrapContent)
				{
					RightMargin = DimensionHelper.DpToPx(12),
					TopMargin = DimensionHelper.DpToPx(8),
					BottomMargin = DimensionHelper.DpToPx(8)
				},
				Typeface = Typeface.DefaultBold,
				Gravity = GravityFlags.Right,
				Ellipsize = TextUtils.TruncateAt.End
			};
			_headerValueTextView.SetLines(1);
			_headerValueTextView.SetTextSize(ComplexUnitType.Sp, DeviceExtensions.DeviceValue(12));
			_headerValueTextView.SetTextColor(Color.White);

			var textParams = new LinearLayout.LayoutParams(LayoutParams.MatchParent, LayoutParams.WrapContent);
			textParams.BottomMargin = (int)(Density * DeviceExtensions.DeviceValue(12));
			_addNewMetricTextView = new TextView(Context)
			{
				ContentDescription = GetType().Name + "__addNewMetricTextView",
				LayoutParameters = textParams,
				Text = MobileResources.EditMetricsPageTitle,
				Gravity = GravityFlags.CenterHorizontal
			};
			_addNewMetricTextView.SetTextSize(ComplexUnitType.Sp, DeviceExtensions.DeviceValue(12));
			_addNewMetricTextView.SetTextColor(Color.White);

			_headerDrawable = new GradientDrawable();
			// The array holds x/y pairs for the top-left, top-right, bottom-right and bottom-left
			// corners. Only the top two corners are rounded, so the header matches the frame's top
			// edge.
			_headerDrawable.SetCornerRadii(new[] { cornerRadius, cornerRadius, cornerRadius, cornerRadius, 0, 0, 0, 0 });
			// Black at alpha 128, about half transparent, over the tile colour.
			_headerDrawable.SetColor(new Color(0, 0, 0, 128));

			_headerLinearLayout = new LinearLayout(context)
			{
				ContentDescription = GetType().Name + "__headerLinearLayout",
				Orientation = Orientation.Horizontal,
				Id = Resource.Id.DragableView_headerLinearLayout,
				Background = _headerDrawable
			};

			var headerLinearLayoutParams = new LayoutParams(LayoutParams.MatchParent, LayoutParams.WrapContent);
			headerLinearLayoutParams.AddRule(LayoutRules.AlignParentTop);
			_headerLinearLayout.LayoutParameters = headerLinearLayoutParams;

			var plotLayoutParams = new LayoutParams(LayoutParams.MatchParent, LayoutParams.WrapContent);
			// Together these rules stretch the plot from under the header down to the frame's
			// bottom.
			plotLayoutParams.AddRule(LayoutRules.Below, _headerLinearLayout.Id);
			plotLayoutParams.AddRule(LayoutRules.AlignParentBottom);
			_plotView = new PlotView(context)
			{
				ContentDescription = GetType().Name + "__plotView",
				LayoutParameters = plotLayoutParams
			};

			// Assemble Views
			_headerLinearLayout.AddView(_headerNameTextView);
			_headerLinearLayout.AddView(_headerValueTextView);

			_labelsLinearLayout.AddView(_titleTextView);
			_labelsLinearLayout.AddView(_mainTextView);
			_labelsLinearLayout.AddView(_plusTextView);

			_editLinearLayout.AddView(_deleteButton);
			_editLinearLayout.AddView(_space);
			_editLinearLayout.AddView(_colorView);

			// Children draw in the order they are added, so the plot is drawn above the labels and
			// edit bar.
			_dragableFrame.AddView(_headerLinearLayout);
			_dragableFrame.AddView(_labelsLinearLayout);
			_dragableFrame.AddView(_editLinearLayout);
			_dragableFrame.AddView(_plotView);
			AddView(_dragableFrame);
		}

		private void FrameClickHandler(object sender, EventArgs e)
		{
			// RegularMode and EditMode taps pass MetricId, AddItemMode taps pass null, and taps in
			// other states do nothing.
			if (State == DragableFrameState.RegularMode || State == DragableFrameState.EditMode)
			{
				if (FrameTapCommand != null && FrameTapCommand.CanExecute(MetricId))
				{
					FrameTapCommand.Execute(MetricId);
				}
			}
			else if (State == DragableFrameState.AddItemMode)
			{
				if (FrameAddCommand != null && FrameAddCommand.CanExecute(null))
				{
					FrameAddCommand.Execute(null);
				}
			}
		}

		private void FrameLondClickHandler(object sender, EventArgs e)
		{
			// In EditMode a long press starts a drag through the State setter; in any other state
			// it goes to FrameLongPressCommand.
			if(State == DragableFrameState.EditMode)
				State = DragableFrameState.Dragged;
			else
				FrameLongPressCommand?.Execute(MetricId);
		}

		private void DeleteButtonClickHandler(object sender, EventArgs e)
		{
			// Delete works only in EditMode and passes the tile's position, OrderNumber, rather
			// than MetricId.
			if (State == DragableFrameState.EditMode)
			{
				if (FrameDeleteCommand != null && FrameDeleteCommand.CanExecute(OrderNumber))
				{
					FrameDeleteCommand.Execute(OrderNumber);
				}
			}
		}

		private void ColorViewClickHandler(object sender, EventArgs e)
		{
			FrameChangeColorCommand?.Execute(MetricId);
		}

		private void DragHandler(object sender, DragEventArgs e)
		{
			// The add tile ignores all drag events, so nothing can be dropped on it.
			if (State != DragableFrameState.AddItemMode)
			{
				switch (e.Event.Action)
				{
					case DragAction.Drop:
						// LocalState is the tile that passed itself when the drag started.
						var frameMoving = e.Event.LocalState as DragableView;
						// Dropping tile 3 onto tile 1 gives PositionMoved 3 and PositionInsert 1.
						var frameMove = new FrameMoveArgs {PositionMoved = frameMoving.OrderNumber, PositionInsert = OrderNumber};

						// Both tiles return to EditMode visuals before the move command runs.
						frameMoving.State = DragableFrameState.EditMode;
						State = DragableFrameState.EditMode;
						if (FrameMoveCommand != null && FrameMoveCommand.CanExecute(frameMove))
						{
							FrameMoveCommand.Execute(frameMove);
						}
						break;
					case DragAction.Ended:
						// Every listening tile receives Ended, but only the dragged tile becomes
						// visible again.
						if (e.Event.LocalState == this)
						{
							Visibility = ViewStates.Visible;
							State = DragableFrameState.EditMode;
						}
						break;
					case DragAction.Entered:
						// A tile under the drag darkens until the drag leaves it or drops on it.
						State = DragableFrameState.Overlapped;
						break;
					case DragAction.Exited:
						State = DragableFrameState.EditMode;
						break;
				}
			}
		}
	}
}
