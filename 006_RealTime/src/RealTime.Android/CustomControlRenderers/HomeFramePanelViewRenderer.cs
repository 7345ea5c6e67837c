/*
 * Renders a Xamarin.Forms panel on Android as a GridLayout holding one DragableView per grid cell,
 * sized so the cells share the screen width and the height left after the status bar and the
 * panel's top and bottom padding. OnElementChanged builds the cells when rows and columns are both
 * positive, then applies padding, commands and metric data. Later property changes either rebuild
 * the grid, reapply padding, resize cells, refill cells from the metric models, or push new
 * commands to every cell. Cells that have no metric model are put in the Hidden state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Views;
using Android.Widget;
using Common.Infrastructure.Extensions;
using Core.Extensions;
using RealTime.Droid.Views;
using RealTime.ViewModels.Home;
using RealTime.Views.Home.Android;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Point = Xamarin.Forms.Point;
using View = Xamarin.Forms.View;

[assembly: Xamarin.Forms.ExportRenderer(typeof(RealTime.Views.Home.Android.HomeFramePanelView), typeof(RealTime.Droid.CustomControlRenderers.HomeFramePanelViewRenderer))]

namespace RealTime.Droid.CustomControlRenderers
{
    public class HomeFramePanelViewRenderer : ViewRenderer<View, GridLayout>
    {
        /// <summary>
        /// Given in density-independent units and multiplied by Density when subtracted from the
        /// screen height in FrameHeight.
        /// </summary>
        private const int StatusBarHeight = 25;

        /// <summary>
        /// Used for both left and right padding, in density-independent units that are scaled by
        /// Density before use.
        /// </summary>
        private readonly int _leftRightPadding = 5.OnDevice(10);
        private GridLayout _framePanel;
        private IList<DragableView> _frames;

        public HomeFramePanelViewRenderer(Context context) : base(context)
        {
        }

        private HomeFramePanelView Panel => Element as HomeFramePanelView;
        private float Density => Resources.DisplayMetrics.Density;
        /// <summary>
        /// GridSize.Item2 is the column count. For example, with 1080 px width, padding 10 and
        /// density 3 across 2 columns, this gives (1080 - 60) / 2 = 510 px.
        /// </summary>
        private int FrameWidth => (int) ((Resources.DisplayMetrics.WidthPixels - 2 * _leftRightPadding * Density) / Panel.GridSize.Item2);
        /// <summary>
        /// GridSize.Item1 is the row count. For example, with 1920 px height, top padding 50,
        /// bottom padding 0, density 3 and 4 rows, this gives (1920 - 225) / 4 = 423.75, truncated
        /// to 423 px.
        /// </summary>
        private int FrameHeight => (int) ((Resources.DisplayMetrics.HeightPixels - (StatusBarHeight + Panel.TopPadding + Panel.BottomPadding) * Density) / Panel.GridSize.Item1);

        protected override void OnElementChanged(ElementChangedEventArgs<View> e)
        {
            base.OnElementChanged(e);

            // A new GridLayout is created on every element change, replacing any earlier one.
            _framePanel = new GridLayout(Context) {Clickable = true};

            // With zero rows or zero columns no cells are built, but the empty grid still becomes
            // the native control.
            if (Panel.GridSize.Item2 > 0 && Panel.GridSize.Item1 > 0)
            {
                InitializeFrames();
                UpdatePadding();
                UpdateFramesCommands();
                UpdateFrames();
            }

            SetNativeControl(_framePanel);
        }

        protected override void OnElementPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs eventArgs)
        {
            base.OnElementPropertyChanged(sender, eventArgs);

            if (eventArgs == null)
            {
                throw new ArgumentNullException(nameof(eventArgs));
            }

            if (eventArgs.PropertyName == HomeFramePanelView.GridSizeProperty.PropertyName)
            {
                InitializeFrames();
                UpdatePadding();
                UpdateFramesCommands();
                // UpdateFrames indexes into _frames even when there are no models, so it only runs
                // once at least one cell exists.
                if (_frames.Count > 0)
                {
                    UpdateFrames();
                }
            }

            if (eventArgs.PropertyName == HomeFramePanelView.TopPaddingProperty.PropertyName)
            {
                UpdatePadding();
                return;
            }

            if (eventArgs.PropertyName == HomeFramePanelView.BottomPaddingProperty.PropertyName)
            {
                // Bottom padding affects only cell height, so cells are resized in place instead
                // of being rebuilt; the grid's own bottom padding stays 0.
                UpdateFramesSize();
                return;
            }

            // _frames stays null until InitializeFrames has run once.
            if (eventArgs.PropertyName == HomeFramePanelView.MetricModelsProperty.PropertyName && _frames != null)
            {
                UpdateFrames();
                return;
            }

            if (eventArgs.PropertyName == HomeFramePanelView.EditModeEnabledProperty.PropertyName)
            {
                UpdateEditMode();
                return;
            }

            if (eventArgs.PropertyName == HomeFramePanelView.DeleteCommandProperty.PropertyName
                || eventArgs.PropertyName == HomeFramePanelView.AddCommandProperty.PropertyName
                || eventArgs.PropertyName == HomeFramePanelView.TapCommandProperty.PropertyName
                || eventArgs.PropertyName == HomeFramePanelView.LongPressCommandProperty.PropertyName
                || eventArgs.PropertyName == HomeFramePanelView.MoveCommandProperty.PropertyName
                || eventArgs.PropertyName == HomeFramePanelView.ChangeColorCommandProperty.PropertyName)
            {
                UpdateFramesCommands();
            }
        }

        protected override void Dispose(bool disposing)
        {
            // Each cell is disposed before the lists are dropped, then the base renderer is
            // disposed.
            if (_framePanel != null)
            {
                if (_frames != null)
                {
                    foreach (var item in _frames)
                    {
                        item.Dispose();
                    }
                    _frames.Clear();
                    _frames = null;
                }
                
                _framePanel = null;
            }

            base.Dispose(disposing);
        }

        private void InitializeFrames()
        {
            _framePanel.RemoveAllViews();
            _framePanel.ColumnCount = Panel.GridSize.Item2;
            _framePanel.RowCount = Panel.GridSize.Item1;

            if (_frames != null)
            {
                _frames.Clear();
            }
            else
            {
                _frames = new List<DragableView>();
            }

            // Every cell starts Hidden and Gone and shares one ContentDescription; UpdateFrames
            // later gives the cells their state.
            for (var i = 0; i < Panel.GridSize.Item2 * Panel.GridSize.Item1; i++)
            {
                var frame = new DragableView(Context)
                {
                    State = DragableFrameState.Hidden,
                    Visibility = ViewStates.Gone
                };

                frame.ContentDescription = GetType().Name + "_metricFrame";

                _frames.Add(frame);
                // Both dimensions are fixed when the cell is created; only the height is adjusted
                // later, in UpdateFramesSize.
                var layout = new ViewGroup.LayoutParams(FrameWidth, FrameHeight);
                _framePanel.AddView(frame, layout);
            }
        }

        private void UpdateFramesCommands()
        {
            _frames?.ForEach(frame =>
            {
                frame.FrameDeleteCommand = Panel.DeleteCommand;
                frame.FrameTapCommand = Panel.TapCommand;
                frame.FrameLongPressCommand = Panel.LongPressCommand;
                frame.FrameMoveCommand = Panel.MoveCommand;
                frame.FrameAddCommand = Panel.AddCommand;
                frame.FrameChangeColorCommand = Panel.ChangeColorCommand;
            });
        }

        private void UpdateFrames()
        {
            if ((Panel.MetricModels != null) && Panel.MetricModels.Count > 0)
            {
                var totalFramesCount = Panel.GridSize.Item2 * Panel.GridSize.Item1;

                // Marking every model dirty makes the loop below refresh every cell that has a
                // model, and each model is marked clean again once its cell is set.
                Panel.MetricModels.ForEach(m => m.IsDirty = true);
                var viewData = Panel.MetricModels;

                for (var index = 0; index < totalFramesCount; index++)
                {
                    if (index < viewData.Count && viewData[index].IsDirty)
                    {
                        _frames[index].OrderNumber = viewData[index].OrderNumber;
                        _frames[index].MetricId = viewData[index].MetricId;
                        // The cell's mode follows EditModeEnabled, and the model plus
                        // IsDetailedMode are passed so the cell can show the metric.
                        _frames[index].SetFrameState(Panel.EditModeEnabled ? DragableFrameState.EditMode : DragableFrameState.RegularMode, viewData[index], Panel.IsDetailedMode);
                        viewData[index].IsDirty = false;
                    }
                }

                // With 6 cells and 4 models, cells 4 and 5 are put in the Hidden state.
                if (viewData.Count != totalFramesCount)
                {
                    AddItemFrameToPosition(viewData.Count);
                }
            }
            else
            {
                // With no models at all, every cell from index 0 onward is hidden.
                AddItemFrameToPosition(0);
            }
        }

        /// <summary>
        /// Hides the cell at index and every cell after it, passing no model.
        /// </summary>
        private void AddItemFrameToPosition(int index)
        {
            _frames[index].SetFrameState(DragableFrameState.Hidden, null, false);

            foreach (var dragableFrame in _frames.Skip(index + 1))
            {
                dragableFrame.SetFrameState(DragableFrameState.Hidden, null, false);
            }
        }

        private void UpdateEditMode()
        {
            // Marking the models dirty and refilling the cells lets each cell switch between
            // EditMode and RegularMode.
            Panel.MetricModels?.ForEach(item => item.IsDirty = true);
            UpdateFrames();
        }

        private void UpdatePadding()
        {
            // The bottom padding is 0 because the bottom space is taken out of FrameHeight
            // instead.
            _framePanel.SetPadding((int)(_leftRightPadding * Density), (int)(Panel.TopPadding * Density), (int)(_leftRightPadding * Density), 0);
        }

        private void UpdateFramesSize()
        {
            foreach (var frame in _frames ?? Enumerable.Empty<DragableView>())
            {
                // Only the height is recalculated, and UpdateViewLayout makes the grid apply the
                // changed layout parameters.
                frame.LayoutParameters.Height = FrameHeight;
                _framePanel.UpdateViewLayout(frame, frame.LayoutParameters);
            }
        }
    }
}
