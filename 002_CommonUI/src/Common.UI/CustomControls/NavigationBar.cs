/*
 * Lays out a navigation bar as three side-by-side stacks (left, middle, right) inside the base
 * view's RelativeLayout, with widths given as fractions of the bar's width. Initialize must run
 * first to create the stacks, then BuildLayout places them, and AddItems fills them. When there is
 * no right item, a middle item's size changes trigger a check that may widen the middle section
 * into the right one or restore the symmetric split. InvalidateProportions rebuilds the placement
 * with new fractions and is also used by that check.
 */
using System;
using System.Linq;
using Common.Enums;
using Common.Helpers;
using static Common.Resources.AppResources;
using Common.UI.Views;
using Xamarin.Forms;

namespace Common.UI.CustomControls
{
    public class NavigationBar : NavigationView
    {
        #region Protected & Private Fields

        /// <summary>
        /// Re-entry guard for OnMiddleItemSizeChanged: it is cleared while the handler runs, so a
        /// SizeChanged raised again while the handler rebuilds the layout returns at once instead
        /// of recursing.
        /// </summary>
        private bool _isMiddleItemSizeUpdated = true;
        #endregion
        #region Protected Properties

        protected StackLayout LeftStackLayout { get; private set; }
        protected StackLayout MiddleStackLayout { get; private set; }
        protected StackLayout RightStackLayout { get; private set; }
        /// <summary>
        /// Fractions of the parent width for each stack; null until BuildLayout applies its
        /// defaults, so a value set earlier is kept.
        /// </summary>
        protected double? LeftStackLayoutProportion { get; set; }
        protected double? MiddleStackLayoutProportion { get; set; }
        protected double? RightStackLayoutProportion { get; set; }
        #endregion
        #region Public
        #region Public Methods

        public override void Initialize()
        {
            base.Initialize();

            // Creates the three stacks that BuildLayout and AddItems use, so Initialize has to run
            // before either. Each side stack is padded by the status bar height at the top and by
            // the horizontal padding on its outer edge only.
            LeftStackLayout = new StackLayout
            {
                Padding = new Thickness(Constants.HorizontalPadding, StatusBarHeight, 0, 0),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
            };

            // The middle stack's top padding adds AndroidStatusBarMiddleSectionPadding, which
            // InvalidateMiddleSectionTopPadding also writes.
            MiddleStackLayout = new StackLayout
            {
                Padding = new Thickness(0, StatusBarHeight + AndroidStatusBarMiddleSectionPadding, 0, 0),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
            };

            RightStackLayout = new StackLayout
            {
                Padding = new Thickness(0, StatusBarHeight, Constants.HorizontalPadding, 0),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
            };
        }

        public override void BuildLayout()
        {
            base.BuildLayout();

            // Defaults give 0.27, 0.46 and 0.27; for a 400-wide parent that is 108, 184 and 108.
            // The ??= keeps values already set by a subclass or by InvalidateProportions.
            LeftStackLayoutProportion ??= 0.27;
            MiddleStackLayoutProportion ??= 1 - (2 * 0.27);
            RightStackLayoutProportion ??= 0.27;
            // The width lambdas read the proportion properties each time layout runs, so the
            // widths follow the parent width on every layout pass.
            RelativeLayout.Children.Add(
                LeftStackLayout,
                Constraint.Constant(0),
                Constraint.Constant(0),
                Constraint.RelativeToParent(parent => parent.Width * LeftStackLayoutProportion.Value),
                Constraint.RelativeToParent(parent => parent.Height));
            // The middle stack starts where the left stack's bounds end, and the right stack
            // starts where the middle one ends, so the three stay contiguous without fixed x
            // offsets.
            RelativeLayout.Children.Add(
                MiddleStackLayout,
                Constraint.RelativeToView(
                    LeftStackLayout,
                    (parent, subview) => subview.Bounds.Right),
                Constraint.Constant(0),
                Constraint.RelativeToParent(parent => parent.Width * MiddleStackLayoutProportion.Value),
                Constraint.RelativeToParent(parent => parent.Height));
            RelativeLayout.Children.Add(
                RightStackLayout,
                Constraint.RelativeToView(
                    MiddleStackLayout,
                    (parent, subview) => subview.Bounds.Right),
                Constraint.Constant(0),
                Constraint.RelativeToParent(parent => parent.Width * RightStackLayoutProportion.Value),
                Constraint.RelativeToParent(parent => parent.Height));
        }

        public override void OnOrientationChanged(PageOrientations orientation)
        {
            base.OnOrientationChanged(orientation);
            // Reruns the middle-item fit check with a null sender, because the bar width changes
            // with orientation; the handler does not use the sender.
            OnMiddleItemSizeChanged(null, new EventArgs());
        }

        /// <summary>
        /// Null arguments leave that section as it is. Side items get Start or End alignment, and
        /// an ExtendedButton also gets matching text alignment. The middle item is centred.
        /// </summary>
        public void AddItems(View leftItem = null, View middleItem = null, View rightItem = null)
        {
            if (!(leftItem is null))
            {
                leftItem.HorizontalOptions = LayoutOptions.Start;
                leftItem.VerticalOptions = LayoutOptions.FillAndExpand;
                AlignSideButton(leftItem, TextAlignment.Start);
                LeftStackLayout.Children.Add(leftItem);
            }

            if (!(middleItem is null))
            {
                middleItem.HorizontalOptions = LayoutOptions.CenterAndExpand;
                middleItem.VerticalOptions = LayoutOptions.CenterAndExpand;
                MiddleStackLayout.Children.Add(middleItem);
            }

            if (!(rightItem is null))
            {
                rightItem.HorizontalOptions = LayoutOptions.End;
                rightItem.VerticalOptions = LayoutOptions.FillAndExpand;
                AlignSideButton(rightItem, TextAlignment.End);
                RightStackLayout.Children.Add(rightItem);
            }
            else if (!(middleItem is null))
            {
                middleItem.SizeChanged += OnMiddleItemSizeChanged;
            }
        }

        /// <summary>
        /// Only clears the children of the chosen stacks; the stacks themselves and their
        /// proportions stay in place.
        /// </summary>
        public void RemoveItems(bool left = false, bool middle = false, bool right = false)
        {
            if (left)
            {
                LeftStackLayout.Children.Clear();
            }

            if (middle)
            {
                MiddleStackLayout.Children.Clear();
            }

            if (right)
            {
                RightStackLayout.Children.Clear();
            }
        }

        /// <summary>
        /// Adds a view straight to the underlying RelativeLayout, outside the three stacks, with
        /// whatever constraints are given.
        /// </summary>
        public void AddChildren<T>(T view, Constraint xConstraint = null, Constraint yConstraint = null, Constraint widthConstraint = null, Constraint heightConstraint = null) where T : View
        {
            RelativeLayout.Children.Add(view, xConstraint, yConstraint, widthConstraint, heightConstraint);
        }

        /// <summary>
        /// The stacks are taken out and added back because their constraints are fixed when they
        /// are added; BuildLayout then re-adds them with the new fractions, which the ??= defaults
        /// no longer override.
        /// </summary>
        public void InvalidateProportions(double leftProportion, double middleProportion, double rightProportion)
        {
            RelativeLayout.Children.Remove(RightStackLayout);
            RelativeLayout.Children.Remove(MiddleStackLayout);
            RelativeLayout.Children.Remove(LeftStackLayout);
            LeftStackLayoutProportion = leftProportion;
            MiddleStackLayoutProportion = middleProportion;
            RightStackLayoutProportion = rightProportion;
            BuildLayout();
        }

        public void InvalidateHeight(int height)
        {
            NavigationBarHeight = height;
            HeightRequest = Height;
        }

        /// <summary>
        /// Replaces the whole middle padding with only this top value, so the StatusBarHeight that
        /// Initialize added is no longer included, and stores the value for later use.
        /// </summary>
        public void InvalidateMiddleSectionTopPadding(int paddingTop = 0)
        {
            MiddleStackLayout.Padding = new Thickness(0, paddingTop, 0, 0);
            AndroidStatusBarMiddleSectionPadding = paddingTop;
        }

        #endregion
        #endregion
        #region Private Methods

        /// <summary>
        /// Only an ExtendedButton gets its text aligned; any other view is left unchanged.
        /// </summary>
        private static void AlignSideButton(View v, TextAlignment alignment)
        {
            if (v is Common.UI.CustomControls.ExtendedButton extendedButton)
            {
                extendedButton.HorizontalTextAlignment = alignment;
            }
        }

        /// <summary>
        /// With no right item, the middle item is measured against the middle section's inner
        /// width. For example, with width 400 and fraction 0.46 the limit is 184. A centred item
        /// 200 wide does not fit, so the split becomes 0.27 / 0.68 / 0.05 and the item is aligned
        /// Start. If it later fits (150 &lt; 272) while aligned Start, the symmetric split is
        /// restored and the item is centred again.
        /// </summary>
        private void OnMiddleItemSizeChanged(object sender, EventArgs e)
        {
            if (!_isMiddleItemSizeUpdated)
            {
                return;
            }

            _isMiddleItemSizeUpdated = false;

            if (!RightStackLayout.Children.Any())
            {
                var middleItem = MiddleStackLayout.Children.FirstOrDefault();
                // A width of 0 or less means the item has not been measured yet, so nothing is
                // decided.
                if (middleItem != null && middleItem.Width > 0)
                {
                    // Width times a nullable proportion is itself nullable, so a null proportion
                    // makes the comparison false.
                    var isMiddleItemFits = middleItem.Width < ((Width * MiddleStackLayoutProportion) -
                        MiddleStackLayout.Padding.HorizontalThickness);
                    var isMiddleItemNearLeft = middleItem.HorizontalOptions.Alignment == LayoutAlignment.Start;
                    if (isMiddleItemFits)
                    {
                        if (isMiddleItemNearLeft)
                        {
                            // Rebuilds the symmetric split from the current left fraction, so the
                            // left and right sections get the same width.
                            InvalidateProportions(LeftStackLayoutProportion.Value, 1 - (2 * LeftStackLayoutProportion.Value), LeftStackLayoutProportion.Value);
                            middleItem.HorizontalOptions = LayoutOptions.CenterAndExpand;
                        }
                    }
                    else if (!isMiddleItemNearLeft)
                    {
                        const double rightProportion = 0.05;
                        InvalidateProportions(LeftStackLayoutProportion.Value, 1 - LeftStackLayoutProportion.Value - rightProportion, rightProportion);
                        middleItem.HorizontalOptions = LayoutOptions.Start;
                    }
                }
            }

            _isMiddleItemSizeUpdated = true;
        }
        #endregion
    }
}
