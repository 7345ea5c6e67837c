/*
 * Builds one tab of a tab bar in code: an icon above a bold, centred title, both created in every
 * constructor. SetViewModel binds the tab to a TabViewModel and must run before UpdateSelection,
 * which reads the model. UpdateSelection writes IsSelected back to the model. If the model raises
 * PropertyChanged for IsSelected, the tab recolours its title and reloads its icon, and
 * SelectedCommand runs when the tab becomes selected. Dispose removes the subscription.
 */
using System.ComponentModel;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using Common.Infrastructure.Extensions;
using Common.Resources;
using Common.UI.Droid.Helpers;
using Common.UI.Droid.Extensions;
using RealTime.ViewModels;
using RealTime.Views;

using View = Android.Views.View;
using Xamarin.Forms.Platform.Android;


namespace RealTime.Droid.Views
{
    public class TabView : RelativeLayout
    {
        private float Density => Resources.DisplayMetrics.Density;

        private ImageView _imageView;
        private TextView _titleTextView;

        private TabViewModel _tabViewModel;
        
        public TabView(Context context)
            : base(context)
        {
            Initialize();
        }

        public TabView(Context context, IAttributeSet attrs)
            : base(context, attrs)
        {
            Initialize();
        }

        public TabView(Context context, IAttributeSet attrs, int defStyle)
            : base(context, attrs, defStyle)
        {
            Initialize();
        }
        
        /// <summary>
        /// The title is shown once here. Later Title changes are not picked up, because only
        /// IsSelected is handled in OnViewModelPropertyChanged.
        /// </summary>
        public void SetViewModel(TabViewModel viewModel)
        {
            _tabViewModel = viewModel;
            _tabViewModel.PropertyChanged += OnViewModelPropertyChanged;
            _titleTextView.Text = _tabViewModel?.Title;

            UpdateState();
        }

        /// <summary>
        /// Does nothing when the state is unchanged, so a repeated tap on the selected tab does not
        /// run SelectedCommand again. Deselecting never runs it.
        /// </summary>
        public void UpdateSelection(bool isSelected)
        {
            if (_tabViewModel.IsSelected != isSelected)
            {
                _tabViewModel.IsSelected = isSelected;

                if (isSelected)
                {
                    _tabViewModel.SelectedCommand?.Execute(null);
                }
            }
        }

        protected override void OnLayout(bool changed, int left, int top, int right, int bottom)
        {
            base.OnLayout(changed, left, top, right, bottom);

            // Top padding in pixels. The icon then takes TabBar.ImageHeight dp, and the title
            // starts right below it. For example, a padding of 12 px and an image of 48 px place
            // the image at y 12–60 and the title from 60 down.
            var paddingTop = DimensionHelper.DpToPx(DeviceExtensions.DeviceValue(6));

            var imageHeight = DimensionHelper.DpToPx(TabBar.ImageHeight);
            _imageView.Layout(0, paddingTop, right - left, paddingTop + imageHeight);
            _titleTextView.Layout(0, paddingTop + imageHeight, right - left, bottom);
        }

        /// <summary>
        /// Only the disposing path releases the child views and unsubscribes from the model.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                _imageView?.Dispose();
                _imageView = null;

                _titleTextView?.Dispose();
                _titleTextView = null;

                if (_tabViewModel != null)
                {
                    _tabViewModel.PropertyChanged -= OnViewModelPropertyChanged;
                }
            }
            base.Dispose(disposing);
        }

        private void Initialize()
        {
            _imageView = new ImageView(Context);
            _imageView.SetScaleType(ImageView.ScaleType.FitCenter);

            _titleTextView = new TextView(Context)
            {
                ContentDescription = GetType().Name + "__titleTextView",
                TextAlignment = TextAlignment.Gravity,
                Gravity = GravityFlags.CenterHorizontal,
            };

            // Sp units make the title follow the user's font scale.
            _titleTextView.SetTextSize(ComplexUnitType.Sp,  DeviceExtensions.DeviceValue(12));
            _titleTextView.SetTypeface(_titleTextView.Typeface, TypefaceStyle.Bold);

            AddView(_imageView);
            AddView(_titleTextView);
        }

        private void UpdateState()
        {
            // The title is full white when the tab is selected and white at 70% alpha otherwise.
            _titleTextView.SetTextColor(Xamarin.Forms.Color.White.MultiplyAlpha(_tabViewModel.IsSelected ? 1.0 : 0.7).ToAndroid());
            _imageView.SetSource(_tabViewModel.ImageSource);
            // An image source other than FileImageSource gives a description that ends at
            // "TabView_Image_".
            _imageView.ContentDescription = $"TabView_Image_{(_tabViewModel.ImageSource as Xamarin.Forms.FileImageSource)?.File}";
        }

        /// <summary>
        /// Only IsSelected triggers a redraw; all other property names are ignored.
        /// </summary>
        private void OnViewModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case nameof(TabViewModel.IsSelected):
                    {
                        UpdateState();
                        break;
                    }
            }
        }
    }
}
