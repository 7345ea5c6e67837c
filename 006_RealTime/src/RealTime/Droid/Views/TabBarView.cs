/*
 * Shows a tab bar that builds one TabView per TabViewModel and splits its width evenly among them.
 * UpdateTabs replaces all children, wires each click and runs OnLayout with the current bounds. A
 * click tells every TabView whether it was the sender, so only the clicked tab ends up selected.
 */
using Android.Content;
using Android.Graphics.Drawables;
using Android.Runtime;
using Android.Util;
using Android.Widget;
using System;
using System.Collections.Generic;
using Common.Resources;
using Common.ViewModels;
using RealTime.ViewModels;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Platform.Android;

namespace RealTime.Droid.Views
{
    public class TabBarView : RelativeLayout
    {
        public TabBarView(Context context)
            : base(context)
        {
            Initialize();
        }

        public TabBarView(Context context, IAttributeSet attrs)
            : base(context, attrs)
        {
            Initialize();
        }
        
        public TabBarView(Context context, IAttributeSet attrs, int defStyle)
            : base(context, attrs, defStyle)
        {
            Initialize();
        }

        /// <summary>
        /// Discards the existing tabs before adding new ones. An empty sequence leaves the bar
        /// empty.
        /// </summary>
        public void UpdateTabs(IEnumerable<TabViewModel> tabViewModels)
        {
            RemoveAllViews();
            tabViewModels.ForEach(viewModel =>
            {
                var tabView = new TabView(Context);
                tabView.SetViewModel(viewModel);
                tabView.Click += OnTabBarViewClick;
                AddView(tabView);
            });
            // Lays out straight away with the current Left, Top, Right and Bottom, so the new tabs
            // get bounds without waiting for a layout pass.
            OnLayout(false, Left, Top, Right, Bottom);
        }

        protected override void OnLayout(bool changed, int l, int t, int r, int b)
        {
            base.OnLayout(changed, l, t, r, b);

            if (ChildCount > 0)
            {
                // With a width of 1000 and 3 tabs, 333.33 rounds to 333, so the tabs start at 0,
                // 333 and 666 and the last ends at 999.
                var itemWidth = (int)Math.Round((double) (r - l) / ChildCount);

                for (int i = 0; i < ChildCount; i++)
                {
                    // Each tab fills the full height, in local coordinates.
                    GetChildAt(i).Layout(i * itemWidth, 0, (i + 1) * itemWidth, b - t);
                }
            }
        }

        private void Initialize()
        {
            Background = new ColorDrawable(AppResources.Colors.Navi600.ToAndroid());
        }

        /// <summary>
        /// A reference comparison with sender passes true to the clicked TabView and false to every
        /// other tab.
        /// </summary>
        private void OnTabBarViewClick(object sender, EventArgs e)
        {
            if (ChildCount > 0)
            {
                for (int i = 0; i < ChildCount; i++)
                {
                    if (GetChildAt(i) is TabView tabView)
                        tabView.UpdateSelection(sender == tabView);
                }
            }
        }
    }
}
