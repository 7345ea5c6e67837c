/*
 * Defines an abstract carousel page base that holds pager, header, footer, gradient and loading
 * settings as bindable properties, so they can be data-bound and styled. The class itself only
 * stores these values; none of its own methods read them except ApplyStyles, which assigns
 * GradientColors. Constructor arguments are kept in Args for subclasses, and PageSize follows the
 * latest layout pass. The IPageInitializable hooks are empty virtual methods for subclasses to
 * fill, and IgnoreAppearing lets a caller suppress the appearing event.
 */
using System.Collections.Generic;
using Common.Infrastructure.Extensions;
using Common.Resources;
using Xamarin.Forms;

using Common.UI.Interfaces;
using Xamarin.Essentials;
using System;
using Common.UI.Extensions;
using Common.Helpers;

namespace Common.UI.Pages
{
	public abstract class ExtendedCarouselPage :
		CarouselPage,
		IPageInitializable
	{
		#region Bindable Properties

		public static readonly BindableProperty GradientColorsProperty =
			BindingHelper.Create<GradientPage, IEnumerable<Color>>(nameof(GradientColors));

		public static readonly BindableProperty IsLoadingProperty =
			BindingHelper.Create<ExtendedCarouselPage, bool>(nameof(IsLoading), false);

		/// <summary>
		/// Defaults to true, so the pager shows unless a subclass or binding turns it off.
		/// </summary>
		public static readonly BindableProperty IsPagerVisibleProperty =
			BindingHelper.Create<ExtendedCarouselPage, bool>(nameof(IsPagerVisible), true);

		public static readonly BindableProperty PagerItemColorProperty =
			BindingHelper.Create<ExtendedCarouselPage, Color>(nameof(PagerItemColor), Color.Default);

		public static readonly BindableProperty PagerMinimumWidthProperty =
			BindingHelper.Create<ExtendedCarouselPage, double>(nameof(PagerMinimumWidth), 0);

		/// <summary>
		/// Zero is the default here; nothing in this class checks or limits the value.
		/// </summary>
		public static readonly BindableProperty PagerMaximumVisibleItemsProperty =
			BindingHelper.Create<ExtendedCarouselPage, int>(nameof(PagerMaximumVisibleItems), 0);

		/// <summary>
		/// Only the bottom edge has a non-zero default; left, top and right start at 0.
		/// </summary>
		public static readonly BindableProperty PagerPaddingProperty =
			BindingHelper.Create<ExtendedCarouselPage, Thickness>(nameof(PagerPadding), new Thickness(0, 0, 0, 0.OnDevice( 17)));

		public static readonly BindableProperty PagerXAlignProperty =
			BindingHelper.Create<ExtendedCarouselPage, TextAlignment>(nameof(PagerXAlign), TextAlignment.Center);

		/// <summary>
		/// With the defaults, the pager is centred horizontally and placed at the end, or bottom,
		/// vertically.
		/// </summary>
		public static readonly BindableProperty PagerYAlignProperty =
			BindingHelper.Create<ExtendedCarouselPage, TextAlignment>(nameof(PagerYAlign), TextAlignment.End);

		public static readonly BindableProperty SelectedPagerItemColorProperty =
			BindingHelper.Create<ExtendedCarouselPage, Color>(nameof(SelectedPagerItemColor), Color.Default);

		public static readonly BindableProperty PaggerHeightProperty =
			BindingHelper.Create<ExtendedCarouselPage, double>(nameof(PaggerHeight), 30);

		public static readonly BindableProperty HeaderHeightProperty =
			BindingHelper.Create<ExtendedCarouselPage, double>(nameof(HeaderHeight), 44d.DeviceValue());

		public static readonly BindableProperty FooterHeightProperty =
			BindingHelper.Create<ExtendedCarouselPage, double>(nameof(FooterHeight), AppResources.Constants.CarouselPageFooterHeight);

		#endregion

		#region Properties

		public IEnumerable<Color> GradientColors
		{
			get => (IEnumerable<Color>)GetValue(GradientColorsProperty);
			set => SetValue(GradientColorsProperty, value);
		}

		public bool IsLoading
		{
			get => (bool)GetValue(IsLoadingProperty);
			set => SetValue(IsLoadingProperty, value);
		}

		public bool IsPagerVisible
		{
			get => (bool)GetValue(IsPagerVisibleProperty);
			set => SetValue(IsPagerVisibleProperty, value);
		}

		public Color PagerItemColor
		{
			get => (Color)GetValue(PagerItemColorProperty);
			set => SetValue(PagerItemColorProperty, value);
		}

		public double PagerMinimumWidth
		{
			get => (double)GetValue(PagerMinimumWidthProperty);
			set => SetValue(PagerMinimumWidthProperty, value);
		}

		public int PagerMaximumVisibleItems
		{
			get => (int)GetValue(PagerMaximumVisibleItemsProperty);
			set => SetValue(PagerMaximumVisibleItemsProperty, value);
		}

		public Thickness PagerPadding
		{
			get => (Thickness)GetValue(PagerPaddingProperty);
			set => SetValue(PagerPaddingProperty, value);
		}

		public TextAlignment PagerXAlign
		{
			get => (TextAlignment)GetValue(PagerXAlignProperty);
			set => SetValue(PagerXAlignProperty, value);
		}

		public TextAlignment PagerYAlign
		{
			get => (TextAlignment)GetValue(PagerYAlignProperty);
			set => SetValue(PagerYAlignProperty, value);
		}

		public Color SelectedPagerItemColor
		{
			get => (Color)GetValue(SelectedPagerItemColorProperty);
			set => SetValue(SelectedPagerItemColorProperty, value);
		}

		public double PaggerHeight
		{
			get => (double)GetValue(PaggerHeightProperty);
			set => SetValue(PaggerHeightProperty, value);
		}
		public double HeaderHeight
		{
			get => (double)GetValue(HeaderHeightProperty);
			set => SetValue(HeaderHeightProperty, value);
		}
		public double FooterHeight
		{
			get => (double)GetValue(FooterHeightProperty);
			set => SetValue(FooterHeightProperty, value);
		}

		/// <summary>
		/// When true, SendAppearing returns without calling the base, so OnAppearing and the
		/// Appearing event are not raised for this page.
		/// </summary>
		public bool IgnoreAppearing { get; set; }

		/// <summary>
		/// Set once by the constructor and read-only outside it; null when the page is built
		/// without arguments.
		/// </summary>
		protected object Args { get; private set; }

		/// <summary>
		/// Stays the default empty Size until the first OnSizeAllocated call, so code reading it
		/// earlier gets zero width and height.
		/// </summary>
		protected Size PageSize { get; private set; }

		#endregion

		#region Constructor

		protected ExtendedCarouselPage(object args = null)
		{
			Args = args;
			// This overrides the default behaviour of the title bar
			NavigationPage.SetHasNavigationBar(this, false);
		}

		#endregion

		#region Methods

		public virtual void Initialize()
		{
		}

		public virtual void BuildLayout()
		{
		}

		/// <summary>
		/// Both gradient stops are the same colour, which gives a solid fill; an override that
		/// skips base leaves GradientColors unset.
		/// </summary>
		public virtual void ApplyStyles()
		{
			GradientColors = new List<Color> { AppResources.Colors.Navi900, AppResources.Colors.Navi900 };
		}

		public virtual void SetContext()
		{
		}

		public virtual void SetBindings()
		{
		}

		public override void SendAppearing()
		{
			// The check is made on every call, so toggling IgnoreAppearing between appearances
			// changes behaviour for the next one.
			if (!IgnoreAppearing)
				base.SendAppearing();
		}

		protected override void OnSizeAllocated(double width, double height)
		{
			base.OnSizeAllocated(width, height);

			// Runs after the base call on every size change, so PageSize always holds the most
			// recent allocation, for example after a rotation.
			PageSize = new Size(width, height);
		}

		protected override void OnAppearing()
		{
			base.OnAppearing();
		}

		protected override void OnDisappearing()
		{
			base.OnDisappearing();

			// Forces a full garbage collection after the base disappearing logic has run, each
			// time the page goes off screen.
			GC.Collect();
		}

		#endregion
	}
}
