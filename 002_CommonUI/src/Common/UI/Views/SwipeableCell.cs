/*
 * Cells that reveal action menus when swiped sideways. SwipeableCell lays out a three-column Grid
 * with the left menu, the main content and the right menu. Pan updates passed to OnPanUpdated set
 * _gestureX, the revealed width, and UpdateSlideMenu resizes the matching side column and shifts
 * the content by margin. A static field guarded by a lock tracks the cell whose menu may be open,
 * so starting a pan on one cell closes the previous one. On release, the menu animates open if it
 * was dragged past a quarter of its width and closed otherwise. SwipeCell<TViewModel> binds its
 * actions from the view model, builds fixed-width tappable views for them and sets the menu
 * widths.
 */
using Common.Helpers;
using Common.Infrastructure.Extensions;
using Common.Resources;
using Common.UI.CustomControls;
using Common.UI.ViewModels;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows.Input;
using Core.Extensions;
using Xamarin.Forms;

namespace Common.UI.Views
{
    public class SwipeableCell : BaseCell, IAnimatable
    {
        #region Fields

        public static readonly BindableProperty TapCommandProperty = BindingHelper.Create<SwipeableCell, ICommand>(nameof(TapCommand));

        /// <summary>
        /// A dead zone in layout units: the first 20 units of a drag are ignored and then
        /// subtracted, so the menu starts growing from 0.
        /// </summary>
        private const int MinThreshold = 20;
        /// <summary>
        /// Shared by all cells and guarded by _cellsLock; it holds the cell that handled the latest
        /// pan start.
        /// </summary>
        private static SwipeableCell _lastCellWithOpenedSlideMenu;
        private static object _cellsLock = new object();

        /// <summary>
        /// Invoked on each update while the right menu is revealed, and cleared when another cell
        /// or HideOpenedSlideMenu closes this one.
        /// </summary>
        private Action _updateAccessibilityAction;
        private Grid _rootGrid;
        /// <summary>
        /// The width of the side menu currently revealed; UpdateSlideMenu keeps it within 0 to
        /// LayoutWidth, and any value above 0 means the menu is at least partly open.
        /// </summary>
        private double _gestureX;
        /// <summary>
        /// While true, OnPanUpdated ignores all gestures, so a drag cannot fight a running open or
        /// close animation.
        /// </summary>
        private bool _isAnimationRunning;

        /// <summary>
        /// Whether the menu was fully open when the current pan started; this decides whether
        /// dragging opens it or closes it.
        /// </summary>
        private bool _isSlideMenuShown;
        /// <summary>
        /// Which side is revealed; it is chosen from the drag direction only while the menu is not
        /// shown.
        /// </summary>
        private bool _isRightLayoutAppearing;

        private Layout _leftLayout, _rightLayout;
        private View _rootLayout;

        #endregion Fields

        #region Properties

        public ICommand TapCommand
        {
            get
            {
                return (ICommand)GetValue(TapCommandProperty);
            }
            set
            {
                SetValue(TapCommandProperty, value);
            }
        }

        protected View RootLayout
        {
            get
            {
                return _rootLayout;
            }
            set
            {
                // The setter does nothing until Initialize has created _rootGrid. The new content
                // goes into the star-sized middle column, and on iOS the old content's gesture
                // recognizers are cleared before it is removed.
                if (_rootGrid != null)
                {
                    if (_rootLayout != null)
                    {
                        if (Device.RuntimePlatform == Device.iOS)
                        {
                            _rootLayout.GestureRecognizers.Clear();
                        }
                        _rootGrid.Children.Remove(_rootLayout);
                    }
                    _rootGrid.Children.Add(value, 1, 0);
                    _rootLayout = value;
                }
            }
        }

        protected Layout RightLayout
        {
            get
            {
                return _rightLayout;
            }
            set
            {
                // Placed in column 2, which stays at width 0 until a swipe widens it.
                if (_rootGrid != null)
                {
                    if (_rightLayout != null)
                    {
                        _rootGrid.Children.Remove(_rightLayout);
                    }
                    _rootGrid.Children.Add(value, 2, 0);
                    _rightLayout = value;
                }
            }
        }

        protected Layout LeftLayout
        {
            get
            {
                return _leftLayout;
            }
            set
            {
                // Placed in column 0, which stays at width 0 until a swipe widens it.
                if (_rootGrid != null)
                {
                    if (_leftLayout != null)
                    {
                        _rootGrid.Children.Remove(_leftLayout);
                    }
                    _rootGrid.Children.Add(value, 0, 0);
                    _leftLayout = value;
                }
            }
        }

        protected int RightLayoutWidth { get; set; }

        protected int LeftLayoutWidth { get; set; }

        /// <summary>
        /// Before any right-side swipe this is the left width, so a cell with no left action has a
        /// LayoutWidth of 0 in that state.
        /// </summary>
        protected int LayoutWidth => _isRightLayoutAppearing ? RightLayoutWidth : LeftLayoutWidth;

        #endregion Properties

        #region Methods

        /// <summary>
        /// Closes the open menu instantly, without animating, and forgets the cell.
        /// </summary>
        public static void HideOpenedSlideMenu()
        {
            lock (_cellsLock)
            {
                if (_lastCellWithOpenedSlideMenu != null)
                {
                    _lastCellWithOpenedSlideMenu.DisposeAccessibilityAction();
                    _lastCellWithOpenedSlideMenu.HideSlideMenu(true);
                    _lastCellWithOpenedSlideMenu = null;
                }
            }
        }

        public void SetUpdateAccessibilityAction(Action action)
        {
            _updateAccessibilityAction = action;
        }

        public void OnCellTapped()
        {
            // A tap on a cell whose menu is partly or fully open closes the menu instead of
            // running TapCommand.
            if (_gestureX > 0)
            {
                HideSlideMenu();
            }
            else
            {
                TapCommand?.Execute(this);
            }
        }

        /// <summary>
        /// Returns true while any part of a side menu is revealed after handling the event. Throws
        /// if args is null.
        /// </summary>
        public bool OnPanUpdated(PanUpdatedEventArgs args)
        {
            if (args == null)
            {
                throw new ArgumentNullException(nameof(args));
            }

            if (!_isAnimationRunning && _rootGrid != null)
            {
                switch (args.StatusType)
                {
                    case GestureStatus.Started:
                        {
                            lock (_cellsLock)
                            {
                                // Closing the other cell with an animation and dropping its
                                // accessibility action means at most one cell is left open by
                                // starting a pan.
                                if (_lastCellWithOpenedSlideMenu != null && _lastCellWithOpenedSlideMenu != this)
                                {
                                    _lastCellWithOpenedSlideMenu.DisposeAccessibilityAction();
                                    _lastCellWithOpenedSlideMenu.HideSlideMenu();
                                }
                                _lastCellWithOpenedSlideMenu = this;
                                // With LayoutWidth 160 and _gestureX 160 this is true; with
                                // LayoutWidth 0 it is never true.
                                _isSlideMenuShown = _gestureX >= LayoutWidth && LayoutWidth > 0;
                            }
                            break;
                        }

                    case GestureStatus.Completed:
                    case GestureStatus.Canceled:
                        {
                            if (_lastCellWithOpenedSlideMenu == this)
                            {
                                // LayoutWidth / 4 uses integer division: with a width of 160 the
                                // threshold is 40, so a release at 50 opens the menu and one at 30
                                // closes it.
                                if (_gestureX > (LayoutWidth / 4) && !_isSlideMenuShown)
                                {
                                    ShowSlideMenu();
                                }
                                else
                                {
                                    HideSlideMenu();
                                    // On Android, a finished pan on a closed cell that never got
                                    // past the dead zone counts as a tap.
                                    if (!_isSlideMenuShown && _gestureX == 0 && args.StatusType == GestureStatus.Completed && Device.RuntimePlatform == Device.Android)
                                    {
                                        TapCommand?.Execute(this);
                                    }
                                }
                            }
                            break;
                        }

                    case GestureStatus.Running:
                        {
                            if (_lastCellWithOpenedSlideMenu == this)
                            {
                                var newSize = Math.Abs(args.TotalX);
                                // Moves of 20 or less leave _gestureX unchanged, but the layout is
                                // still refreshed below.
                                if (newSize > MinThreshold)
                                {
                                    if (_isSlideMenuShown)
                                    {
                                        // Dragging an open menu closes it by the absolute
                                        // distance: with LayoutWidth 160, a drag of 60 gives 100.
                                        _gestureX = LayoutWidth - newSize;
                                    }
                                    else
                                    {
                                        // A leftward drag of 50 on a closed cell selects the right
                                        // menu and gives _gestureX 30.
                                        _isRightLayoutAppearing = args.TotalX < 0;
                                        _gestureX = newSize - MinThreshold;
                                    }
                                }
                                UpdateSlideMenu();
                            }
                            break;
                        }
                }
            }

            return _gestureX > 0;
        }

        /// <summary>
        /// A hook for subclasses that receives the clamped revealed width on every update.
        /// </summary>
        public virtual void OnSlideMenuWidthChanged(double newSize)
        {
        }

        /// <summary>
        /// Empty IAnimatable members; the cell implements the interface so it can own the Animation
        /// commits below.
        /// </summary>
        public void BatchBegin()
        {
        }

        public void BatchCommit()
        {
        }

        protected override void Initialize()
        {
            base.Initialize();

            // The side columns start at absolute width 0 and the content column takes the rest, so
            // the cell first shows only its content.
            _rootGrid = new Grid
            {
                ColumnSpacing = 0,
                RowSpacing = 0,
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = new GridLength(0, GridUnitType.Absolute) },
                    new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
                    new ColumnDefinition { Width = new GridLength(0, GridUnitType.Absolute) }
                }
            };

            // These setters need _rootGrid, so the grid has to be created first.
            RootLayout = new StackLayout();
            LeftLayout = new StackLayout();
            RightLayout = new StackLayout();
        }

        protected override void BuildLayout()
        {
            base.BuildLayout();

            View = _rootGrid;
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();

            // Pins the grid's requested height to the cell's current height.
            _rootGrid.HeightRequest = Height;
        }

        private void UpdateSlideMenu()
        {
            // Clamps to the menu width: with LayoutWidth 160, a value of 200 becomes 160 and -5
            // becomes 0.
            _gestureX = Math.Min(LayoutWidth, _gestureX);
            _gestureX = Math.Max(0, _gestureX);
            _rootGrid.ColumnDefinitions[_isRightLayoutAppearing ? 2 : 0].Width = new GridLength(_gestureX, GridUnitType.Absolute);
            // Zeroing the other column keeps a previously revealed opposite menu from staying open
            // when the side changes.
            _rootGrid.ColumnDefinitions[_isRightLayoutAppearing ? 0 : 2].Width = new GridLength(0, GridUnitType.Absolute);

            if (_rootLayout != null)
            {
                // A negative margin on the far side keeps the content's width while its column
                // shrinks, so the content slides off the opposite edge instead of being squeezed.
                _rootLayout.Margin = _isRightLayoutAppearing ? new Thickness { Left = -_gestureX } : new Thickness { Right = -_gestureX };
                if (!_isRightLayoutAppearing)
                {
                    // The left menu is hidden whenever it is fully closed.
                    LeftLayout.IsVisible = !(_gestureX == 0);
                }
                if (_isRightLayoutAppearing)
                {
                    _updateAccessibilityAction?.Invoke();
                }
            }

            OnSlideMenuWidthChanged(_gestureX);
        }

        private void ShowSlideMenu()
        {
            _isAnimationRunning = true;
            // Animates from the current width to the full menu width over 250 ms with 16 ms steps,
            // and blocks pans until it finishes.
            new Animation(newValue =>
            {
                _gestureX = newValue;
                UpdateSlideMenu();
            }, _gestureX, LayoutWidth).Commit(this, nameof(ShowSlideMenu), 16, 250, finished: (d, b) =>
             {
                 _isAnimationRunning = false;
             });
        }

        private void HideSlideMenu(bool fast = false)
        {
            // Nothing happens if the menu is already closed. The fast path jumps straight to 0
            // without locking out gestures.
            if (_gestureX > 0)
            {
                if (fast)
                {
                    _gestureX = 0;
                    UpdateSlideMenu();
                    return;
                }
                _isAnimationRunning = true;
                new Animation(newValue =>
                {
                    _gestureX = newValue;
                    UpdateSlideMenu();
                }, _gestureX, 0).Commit(this, nameof(HideSlideMenu), 16, 250, finished: (d, b) =>
                {
                    _isAnimationRunning = false;
                });
            }
        }

        private void DisposeAccessibilityAction()
        {
            _updateAccessibilityAction = null;
        }

        #endregion Methods
    }

    /// <summary>
    /// Adds view-model-driven actions: one optional left action and a list of right actions, each
    /// shown as a fixed-width colored label that runs its command when tapped.
    /// </summary>
    public class SwipeCell<TViewModel> : SwipeableCell where TViewModel : SwipeCellViewModel
    {
        #region Fields

        public static readonly BindableProperty LeftActionProperty = BindingHelper.Create<SwipeCell<TViewModel>, ContextActionViewModel>(nameof(LeftAction));

        public static readonly BindableProperty RightActionsProperty = BindingHelper.Create<SwipeCell<TViewModel>, IList<ContextActionViewModel>>(nameof(RightActions), new List<ContextActionViewModel>());

        private StackLayout _rightActionsLayout;

        #endregion Fields

        #region Properties

        public new View View
        {
            // Hides the base View so that content set by subclasses goes into the grid's middle
            // column, while the base BuildLayout still sets the grid itself as the cell's view.
            get { return RootLayout; }
            set { RootLayout = value; }
        }

        /// <summary>
        /// Each action takes this width, so the menu widths are whole multiples of it.
        /// </summary>
        protected virtual int MenuItemWidth => DeviceExtensions.OnDevice(80, 120);

        protected TViewModel ViewModel => BindingContext as TViewModel;

        public ContextActionViewModel LeftAction
        {
            get
            {
                return (ContextActionViewModel)GetValue(LeftActionProperty);
            }
            set
            {
                SetValue(LeftActionProperty, value);
            }
        }

        public IList<ContextActionViewModel> RightActions
        {
            get
            {
                return (IList<ContextActionViewModel>)GetValue(RightActionsProperty);
            }
            set
            {
                SetValue(RightActionsProperty, value);
            }
        }

        #endregion Properties

        #region Methods

        protected override void Initialize()
        {
            base.Initialize();

            _rightActionsLayout = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Spacing = SeparatorView.DefaultHeight
            };
        }

        protected override void BuildLayout()
        {
            base.BuildLayout();

            RightLayout = _rightActionsLayout;
        }

        protected override void SetBindings()
        {
            base.SetBindings();

            // Binding paths come from the TViewModel property names through nameof.
            this.SetBinding(LeftActionProperty, nameof(ViewModel.LeftAction));
            this.SetBinding(RightActionsProperty, nameof(ViewModel.RightActions));
            this.SetBinding(TapCommandProperty, nameof(ViewModel.TapCommand));
        }

        protected override void OnPropertyChanged(string propertyName = null)
        {
            base.OnPropertyChanged(propertyName);

            // Menu contents and widths are rebuilt whenever the bound actions change.
            if (propertyName == RightActionsProperty.PropertyName)
            {
                SetRightActions();
            }
            else if (propertyName == LeftActionProperty.PropertyName)
            {
                SetLeftAction();
            }
        }

        private void SetRightActions()
        {
            _rightActionsLayout.Children.Clear();
            _rightActionsLayout.Children.AddRange(RightActions.Select(CreateActionView));
            // The open width follows the action count: three actions at 80 give 240.
            RightLayoutWidth = RightActions.Count * MenuItemWidth;
        }

        private void SetLeftAction()
        {
            // With no left action, an empty layout and a width of 0 mean a swipe toward the left
            // menu reveals nothing, because UpdateSlideMenu clamps to 0.
            LeftLayout = LeftAction != null ? CreateActionView(LeftAction) : new StackLayout();
            LeftLayoutWidth = LeftAction != null ? MenuItemWidth : 0;
        }

        private ContentView CreateActionView(ContextActionViewModel viewModel)
        {
            var contentView = new ContentView
            {
                WidthRequest = MenuItemWidth,
                BackgroundColor = viewModel.Color,
                Content = new ExtendedLabel
                {
                    HorizontalTextAlignment = TextAlignment.Center,
                    VerticalTextAlignment = TextAlignment.Center,
                    MaxLines = 1,
                    Text = viewModel.Text,
                    Style = AppResources.Styles.ActionLabelStyle,
                    AutomationId = $"{GetType().Name}_{viewModel.Text}"
                }
            };

            // Tapping an action runs its command with its parameter; the menu is not closed here.
            contentView.GestureRecognizers.Add(new TapGestureRecognizer
            {
                Command = viewModel.Command,
                CommandParameter = viewModel.CommandParameter
            });

            return contentView;
        }

        #endregion Methods
    }
}
