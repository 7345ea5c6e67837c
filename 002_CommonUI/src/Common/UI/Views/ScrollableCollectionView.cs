/*
 * A horizontal, one-cell-at-a-time carousel that keeps SelectedItemIndex and the scroll position
 * in step. Initialize nests a horizontal StackLayout inside an ExtendedScrollView and, when a
 * scroll ends, works out the nearest cell from ScrollX. If that index differs from the current
 * one, it is written to SelectedItemIndex, and OnPropertyChanged then centers that cell. Otherwise
 * the view scrolls straight back to it. Cell width and spacing come from the view's own Width and
 * are pushed onto the content in OnSizeAllocated. The children of ScrollViewContent are the cells,
 * and ScrollToIndex indexes them directly.
 */
using Common.Helpers;
using Common.UI.CustomControls;
using System;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Common.UI.Views
{
    public class ScrollableCollectionView : BaseView
    {
        #region Fields

        public static readonly BindableProperty SelectedItemIndexProperty = BindingHelper.Create<ScrollableCollectionView, int>(nameof(SelectedItemIndex));

        #endregion Fields

        #region Properties

        /// <summary>
        /// Half of the spacing on each side lets the first and last cells be centered like the
        /// others: with Width 400 the padding is 40, so cell 0 spans 40 to 360 and its center is
        /// 200.
        /// </summary>
        public virtual double ContentPadding => CellSpacing / 2;

        public bool UseAnimation { get; set; }

        public int SelectedItemIndex
        {
            get
            {
                return (int)GetValue(SelectedItemIndexProperty);
            }
            set
            {
                SetValue(SelectedItemIndexProperty, value);
            }
        }

        public ExtendedScrollView ScrollView { get; set; }

        protected double ScrollThreshold => Width / 3;

        /// <summary>
        /// Each cell takes 80% of the width, so Width 400 gives 320.
        /// </summary>
        protected virtual double CellWidth => Width * 0.8;

        /// <summary>
        /// The rest of the width becomes the gap between cells: 400 minus 320 gives 80.
        /// </summary>
        protected virtual double CellSpacing => Width - CellWidth;

        protected StackLayout ScrollViewContent { get; set; }

        #endregion Properties

        #region Methods

        public override void Initialize()
        {
            base.Initialize();

            ScrollViewContent = new StackLayout
            {
                Orientation = StackOrientation.Horizontal
            };

            ScrollView = new ExtendedScrollView
            {
                AutomationId = $"{GetType().Name}_ScrollView",
                Orientation = ScrollOrientation.Horizontal,
                Content = ScrollViewContent
            };

            ScrollView.ScrollEnded += (sender, e) =>
            {
                var cellWidthWithSpacing = CellWidth + CellSpacing;
                // Rounds to the nearest cell, and the halfway point rounds up. With a step of 400,
                // ScrollX 190 gives 0.475 + 0.51, which truncates to 0, while ScrollX 200 gives
                // 1.01, which truncates to 1.
                var index = (int)((ScrollView.ScrollX / cellWidthWithSpacing) + 0.51);

                // Setting an unchanged index raises no property change, so the snap back to the
                // current cell's center has to be started here.
                if (SelectedItemIndex == index)
                {
                    ScrollToIndex(index);
                }
                else
                {
                    SelectedItemIndex = index;
                }
            };
        }

        public override void BuildLayout()
        {
            base.BuildLayout();

            Content = ScrollView;
        }

        protected override void OnSizeAllocated(double width, double height)
        {
            base.OnSizeAllocated(width, height);

            var size = new Size(width, height);
            // Skips zero sizes and any layout pass before Initialize has created the content.
            if (!size.IsZero && ScrollViewContent != null)
            {
                // Due to Bindings problems with UWP, set properties here
                ScrollViewContent.Spacing = CellSpacing;
                ScrollViewContent.Padding = new Thickness(ContentPadding, 0);
            }
        }

        protected override void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            base.OnPropertyChanged(propertyName);

            // Runs for every change, whether it comes from a binding or from the ScrollEnded
            // handler.
            if (propertyName == SelectedItemIndexProperty.PropertyName)
            {
                ScrollToIndex(SelectedItemIndex);
            }
        }

        #endregion Methods

        #region Utils

        /// <summary>
        /// index must be a valid position in ScrollViewContent.Children.
        /// </summary>
        private void ScrollToIndex(int index)
        {
            // The scroll is queued on the main thread, so this returns before the scroll happens.
            Device.BeginInvokeOnMainThread(async () =>
            {
                // Task.Delay(50) is responsible for the different behaviors of iOS and Android.
                // The layout of iOS is created slowly and the correct offset cannot be calculated and set without a delay.
                if (Device.RuntimePlatform == Device.iOS)
                {
                    await Task.Delay(50).ConfigureAwait(true);
                }

                await ScrollView.ScrollToAsync(ScrollViewContent.Children[index], ScrollToPosition.Center, UseAnimation).ConfigureAwait(true);

                // Cleared only after the programmatic scroll has completed.
                ScrollView.IsScrolling = false;
            });
        }

        #endregion Utils
    }
}
