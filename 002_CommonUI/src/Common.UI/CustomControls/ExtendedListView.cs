/*
 * Extends ListView with load-more state, a saved scroll position, a scroll switch and an Android
 * tap command; the class only holds these values.
 */
using System.Windows.Input;
using Common.Helpers;
using Common.Models;
using Xamarin.Forms;

namespace Common.UI.CustomControls
{
    /// <summary>
    ///  A list that can ask for more items, keeps its scroll position and can turn scrolling off.
    /// </summary>
    public class ExtendedListView : ListView
    {
        public static readonly BindableProperty CanLoadMoreItemsProperty = BindingHelper.Create<ExtendedListView, bool>(nameof(CanLoadMoreItems));
        public static readonly BindableProperty ScrolledIndexPathProperty = BindingHelper.Create<ExtendedListView, ScrolledIndexPathModel>(nameof(ScrolledIndexPath));
        /// <summary>
        /// ScrollEnabled is created with true, so it reads true until set false.
        /// </summary>
        public static readonly BindableProperty ScrollEnabledProperty = BindingHelper.Create<ExtendedListView, bool>(nameof(ScrollEnabled), true);
        public static readonly BindableProperty AndroidTapCommandProperty = BindingHelper.Create<ExtendedListView, ICommand>(nameof(AndroidTapCommand));

        public ExtendedListView()
        {
        }

        /// <summary>
        /// The caching strategy can only be chosen here, by passing it to the ListView base
        /// constructor; the parameterless constructor keeps ListView's default.
        /// </summary>
        public ExtendedListView(ListViewCachingStrategy cachingStrategy, bool hasUnevenRows = false)
            : base(cachingStrategy)
        {
            HasUnevenRows = hasUnevenRows;
        }

        /// <summary>
        /// LoadMoreItemIndex and LoadMoreItemsCommand are plain properties, not bindable, so they
        /// can be set in code but not used as binding targets.
        /// </summary>
        public int LoadMoreItemIndex { get; set; }

        public ICommand LoadMoreItemsCommand { get; set; }

        public bool CanLoadMoreItems { get => (bool)GetValue(CanLoadMoreItemsProperty); set => SetValue(CanLoadMoreItemsProperty, value); }

        public ScrolledIndexPathModel ScrolledIndexPath { get => (ScrolledIndexPathModel)GetValue(ScrolledIndexPathProperty); set => SetValue(ScrolledIndexPathProperty, value); }

        public bool ScrollEnabled { get => (bool)GetValue(ScrollEnabledProperty); set => SetValue(ScrollEnabledProperty, value); }

        public ICommand AndroidTapCommand { get => (ICommand)GetValue(AndroidTapCommandProperty); set => SetValue(AndroidTapCommandProperty, value); }
    }
}
