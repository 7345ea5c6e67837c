/*
 * Represents one selectable row with an id and display text, and derives its check image from the
 * IsSelected flag. Setting IsSelected raises a change notification only for IsSelectedImage, so
 * bound views refresh the image.
 */
using Common.Helpers;
using Common.Infrastructure.Interfaces;
using Common.ViewModels;
using Xamarin.Forms;

namespace RealTime.ViewModels.Selection
{
	public class SelectItemViewModel : BaseCellViewModel
	{
		#region -- Backing Fields --

		private bool _isSelected;

		#endregion

		public bool UsePermissions { get; set; } = true;

		#region -- Setup --

		public SelectItemViewModel(INavigationService navigationService, IDialogService dialogService, int id, string text)
            : base(dialogService, navigationService)
        {
            Text = text;
            Id = id;
        }

        #endregion

        #region -- Public properties --

        public int Id { get; private set; }

        public string Text { get; private set; }

        public bool IsSelected
        {
            get => _isSelected;
            set
            {
                _isSelected = value;

                OnPropertyChanged(nameof(IsSelectedImage));
            }
        }

        public ImageSource IsSelectedImage
        {
            get
            {
                // Selected rows show the active image, or its disabled variant in read-only mode;
                // unselected rows show no image.
                if (IsSelected)
                {
                    if (!AppSettings.Instance.IsReadOnlyMode)
                    {
                        return ImageSourceHelper.GetImageSource("selection_active", "");
                    }

                    return ImageSourceHelper.GetImageSource("selection_active_disabled", "");
                }

                return null;
            }
        }

        #endregion
    }
}
