/*
 * Tracks whether the view is scrolling: any change to ScrollX or ScrollY sets IsScrolling, and
 * OnScrollEnded clears it and raises ScrollEnded. Nothing here calls OnScrollEnded, so IsScrolling
 * stays true until a caller does.
 */
using System;
using Common.Helpers;
using Xamarin.Forms;

namespace Common.UI.CustomControls
{
    public class ExtendedScrollView : ScrollView
    {
        public event EventHandler ScrollEnded;

        /// <summary>
        /// Defaults to true; this class stores it but never reads it.
        /// </summary>
        public static BindableProperty ScrollEnabledProperty { get; set; } = BindingHelper.Create<ExtendedScrollView, bool>(nameof(ScrollEnabled), true);

        public bool ScrollEnabled
        {
            get { return (bool)GetValue(ScrollEnabledProperty); }
            set { SetValue(ScrollEnabledProperty, value); }
        }

        public static readonly BindableProperty IsScrollingProperty = BindingHelper.Create<ExtendedScrollView, bool>(nameof(IsScrolling), false);

        public bool IsScrolling
        {
            get { return (bool)GetValue(IsScrollingProperty); }
            set { SetValue(IsScrollingProperty, value); }
        }

        public void OnScrollEnded()
        {
            IsScrolling = false;
            // Raised with null event args.
            ScrollEnded?.Invoke(this, null);
        }

        protected override void OnPropertyChanged(string propertyName = null)
        {
            base.OnPropertyChanged(propertyName);

            if (propertyName == ScrollXProperty.PropertyName ||
                propertyName == ScrollYProperty.PropertyName)
            {
                // Set on each position change, so it is reassigned many times during one scroll.
                IsScrolling = true;
            }
        }
    }
}
