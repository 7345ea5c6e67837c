using Common.Enums;
using Common.Infrastructure.Extensions;
using Common.Infrastructure.Interfaces;
using Common.ViewModels;
using Xamarin.Forms;

namespace Common.UI.Pages
{
	public abstract class ModeledExtendedCaruselPage<TCaruselPageViewModel> :
		ExtendedCarouselPage,
		ILifecyclePage
		where TCaruselPageViewModel : BasePageViewModel
	{
		#region Properties

		public TCaruselPageViewModel ViewModel => BindingContext as TCaruselPageViewModel;

		protected new Size PageSize { get; private set; }

		#endregion

		#region Constructor

		protected ModeledExtendedCaruselPage(object args = null)
			: base(args)
		{
		}

		#endregion

		#region ILifecyclePage implementation

		public virtual void OnAppResume()
		{
			ViewModel?.OnAppResume();
			DeviceExtensions.OnPlatform(() => ViewModel?.OnAppearing(), null, null);
		}

		#endregion

		#region Overrides

		public override void SetBindings()
		{
			base.SetBindings();

			this.SetBinding(IsLoadingProperty, $"{nameof(ViewModel.IsLoading)}");
		}

		protected override void OnSizeAllocated(double width, double height)
		{
			base.OnSizeAllocated(width, height);

			var pageSize = new Size(width, height);

			// IsEmpty is not very reliable so we use IsZero instead
			// Do not process invalid object data
			// Updating the size here is vital for correctly raising orientation changed events
			if (!pageSize.IsZero && pageSize != PageSize)
			{
				PageSize = pageSize;

				var pageOrientation = width < height
					? PageOrientations.Portrait
					: PageOrientations.LandscapeRight;

				// The view model will be null in the first run
				// Do not raise orientation changed event if the current orientation is same as the new one
				if (ViewModel != null && ViewModel.Orientation != pageOrientation)
				{
					OnOrientationChanged(pageOrientation);
				}
			}
		}

		protected override void OnAppearing()
		{
			base.OnAppearing();

			this.SubscribeToNotifications(ViewModel);
			ViewModel.OnAppearing();
		}

		protected override void OnDisappearing()
		{
			this.UnsubscribeFromNotifications();

			base.OnDisappearing();
		}

		protected override bool OnBackButtonPressed()
		{
			ViewModel?.Back();

			// Do nothing else on carousel pages, lateral swipe is activated
			return true;
		}

		#endregion

		#region Methods

		protected virtual void SetContext()
		{
			// Set binding context
			BindingContext = ViewModel;
		}

		protected virtual void OnOrientationChanged(PageOrientations orientation)
		{
			ViewModel.Orientation = orientation;
		}

		#endregion
	}
}
