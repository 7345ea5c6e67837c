/*
 * Page view-model base that derives the back button's text and image from one protected flag. It
 * also clears the refreshing state once data is populated.
 */
using Common.Infrastructure.Interfaces;
using Xamarin.Forms;

namespace RealTime.ViewModels
{
    public abstract class BasePageViewModel : Common.ViewModels.BasePageViewModel
    {
        private bool _isCancelOnBackButton;

        public BasePageViewModel(
            INavigationService navigationService,
            IDialogService dialogService)
            : base(navigationService, dialogService)
        {
        }

        public string BackButtonText
        {
            get
            {
                // For example, setting IsCancelOnBackButton to true shows "Cancel" with no image,
                // and false shows "Back" with the back_arrow image.
                return IsCancelOnBackButton
                    ? "Cancel"
                    : "Back";
            }
        }

        public FileImageSource BackButtonImage
        {
            get
            {
                return IsCancelOnBackButton
                    ? null
                    : (FileImageSource)ImageSource.FromFile("back_arrow");
            }
        }

        protected override void PopulateData()
        {
            base.PopulateData();

            // Runs after the base populate step so the refresh indicator ends only once data is in
            // place.
            IsRefreshing = false;
        }

        protected bool IsCancelOnBackButton
        {
            get => _isCancelOnBackButton;

            // Raises change events for both derived properties on every set, even if the value is
            // unchanged, because they are computed and have no backing fields.
            set
            {
                _isCancelOnBackButton = value;

                OnPropertyChanged(nameof(BackButtonText));
                OnPropertyChanged(nameof(BackButtonImage));
            }
        }
    }
}
