/*
 * Gives every page one layout tree: an outer relative layout holds a two-row grid. The navigation
 * bar sits in the top row, and a relative layout in the bottom row holds the page content and the
 * loading overlay. Each lifecycle step first passes to the registered subviews and then does the
 * page's own part. The view model is whatever BindingContext holds, and the page passes appearing,
 * disappearing, resume and orientation changes on to it when one is set.
 */
using System.Collections.Generic;
using Common.Enums;
using Common.Infrastructure.AppState;
using Common.Infrastructure.Interfaces;
using Common.UI.CustomControls;
using Common.UI.Interfaces;
using Common.UI.Views;
using Common.ViewModels;
using Core.Extensions;
using Xamarin.Forms;

namespace Common.UI.Pages
{
    /// <summary>
    ///  The skeleton of the app's pages: an optional navigation bar over the content, a progress overlay while
    ///  the view model loads, the page's views, and the view model's lifecycle.
    /// </summary>
    public abstract class BasePage<T> : GradientPage, IPageInitializable, ILifecyclePage where T : BasePageViewModel
    {
        private readonly bool _hasProgressBar;
        private Label _progressLabel;

        protected BasePage(bool hasNavigationBar = true, bool hasFooterBar = false, bool hasProgressBar = true, bool hasLightBackground = false)
            : base(hasLightBackground)
        {
            _hasProgressBar = hasProgressBar;
            Subviews = new List<BaseView>();
            ProtectedRootRelativeLayout = new RelativeLayout();
            RootRelativeLayout = new RelativeLayout();
            // Row 0 sizes to the navigation bar and stays empty when there is none; row 1 takes
            // all the remaining height for RootRelativeLayout.
            RootGrid = new Grid
            {
                RowSpacing = 0,
                RowDefinitions = { new RowDefinition { Height = GridLength.Auto }, new RowDefinition { Height = GridLength.Star } }
            };
            // Hides the platform navigation bar, because the page draws its own NavigationBar
            // inside the grid.
            NavigationPage.SetHasNavigationBar(this, false);

            if (hasNavigationBar)
            {
                NavigationBar = new NavigationBar();
                // Registering the bar as a subview lets every lifecycle step reach it.
                Subviews.Add(NavigationBar);
            }
        }

        /// <summary>
        /// Null until a BindingContext of type T is set, so the overrides below check it before
        /// using it.
        /// </summary>
        public T ViewModel => BindingContext as T;

        protected IList<BaseView> Subviews { get; }

        protected RelativeLayout ProtectedRootRelativeLayout { get; }

        protected RelativeLayout RootRelativeLayout { get; }

        protected NavigationBar NavigationBar { get; }

        protected Grid RootGrid { get; }

        protected RelativeLayout ProgressBarRelativeLayout { get; private set; }

        protected Thickness SafeArea => BaseAppSettings.Instance.SafeArea;

        public virtual void Initialize()
        {
            Subviews.ForEach(subview => subview.Initialize());

            // The overlay fills its parent and centres a running spinner above a label. It starts
            // hidden, and SetBindings ties its visibility to IsLoading.
            if (_hasProgressBar)
            {
                _progressLabel = new Label { HorizontalTextAlignment = TextAlignment.Center };
                ProgressBarRelativeLayout = new RelativeLayout { IsVisible = false };
                ProgressBarRelativeLayout.Children.Add(new StackLayout
                    {
                        VerticalOptions = LayoutOptions.Center,
                        Children = { new ActivityIndicator { IsRunning = true }, _progressLabel }
                    },
                    widthConstraint: Constraint.RelativeToParent(parent => parent.Width),
                    heightConstraint: Constraint.RelativeToParent(parent => parent.Height));
            }
        }

        /// <summary>
        /// Initialize must run first: otherwise the overlay is still null and is quietly left out
        /// here and in SetBindings.
        /// </summary>
        public virtual void BuildLayout()
        {
            Subviews.ForEach(subview => subview.BuildLayout());

            if (NavigationBar != null)
            {
                RootGrid.Children.Add(NavigationBar, 0, 0);
            }

            RootGrid.Children.Add(RootRelativeLayout, 0, 1);
            ProtectedRootRelativeLayout.Children.Add(RootGrid,
                widthConstraint: Constraint.RelativeToParent(parent => parent.Width),
                heightConstraint: Constraint.RelativeToParent(parent => parent.Height));

            if (ProgressBarRelativeLayout != null)
            {
                // Added in the base step, so children a subclass adds to RootRelativeLayout after
                // calling this are drawn above the overlay.
                RootRelativeLayout.Children.Add(ProgressBarRelativeLayout,
                    widthConstraint: Constraint.RelativeToParent(parent => parent.Width),
                    heightConstraint: Constraint.RelativeToParent(parent => parent.Height));
            }

            Content = ProtectedRootRelativeLayout;
        }

        public virtual void ApplyStyles()
        {
            Subviews.ForEach(subview => subview.ApplyStyles());
        }

        public virtual void SetContext()
        {
            // Only subviews that implement IModeledBaseView take part; all others are skipped.
            Subviews.ForEach(subview => (subview as IModeledBaseView)?.SetContext());
        }

        public virtual void SetBindings()
        {
            Subviews.ForEach(subview => subview.SetBindings());

            if (ProgressBarRelativeLayout != null)
            {
                // These paths resolve against the inherited BindingContext, which is the page's
                // view model, so the overlay shows while IsLoading is true.
                ProgressBarRelativeLayout.SetBinding(IsVisibleProperty, nameof(BasePageViewModel.IsLoading));
                _progressLabel.SetBinding(Label.TextProperty, nameof(BasePageViewModel.ProgressBarText));
            }
        }

        public virtual void OnAppResume()
        {
            ViewModel?.OnAppResume();
        }

        protected virtual void OnOrientationChanged(PageOrientations orientation)
        {
            if (ViewModel != null)
            {
                ViewModel.Orientation = orientation;
            }

            Subviews.ForEach(subview => subview.OnOrientationChanged(orientation));
        }

        protected override void OnSizeAllocated(double width, double height)
        {
            base.OnSizeAllocated(width, height);

            // A square size counts as landscape; for example, 390 by 844 gives Portrait and 844 by
            // 390 gives LandscapeRight.
            var orientation = width < height ? PageOrientations.Portrait : PageOrientations.LandscapeRight;
            // Sizes that are not positive are ignored. The view model's stored orientation is
            // compared first, so repeated layout passes with the same orientation do not notify
            // again.
            if (width > 0 && height > 0 && ViewModel != null && ViewModel.Orientation != orientation)
            {
                OnOrientationChanged(orientation);
            }
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // The view model hears of appearing after the base page, and of disappearing before
            // it.
            ViewModel?.OnAppearing();
        }

        protected override void OnDisappearing()
        {
            ViewModel?.OnDisappearing();
            base.OnDisappearing();
        }
    }
}
