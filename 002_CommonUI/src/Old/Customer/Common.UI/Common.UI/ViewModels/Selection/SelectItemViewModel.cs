/*
 * Selectable list item with a fixed id and text; changing IsSelected also refreshes the derived
 * checkmark image.
 */
using Xamarin.Forms;
using Common.Infrastructure.Interfaces;
using Common.Helpers;
using Common.ViewModels;
using Common.Infrastructure.AppState;

namespace Common.UI.ViewModels.Selection
{
	public class SelectItemViewModel : BaseViewModel, ISelectableViewModel
	{
		private bool _isSelected;

		public long Id { get; }

		public string Text { get; }

		public string CheckStatusText { get; }

		public bool IsUsePermissions { get; set; } = true;

		public SelectItemViewModel(long id, string text, string checkStatusText = "")
		{
			Text = text;
			Id = id;
			CheckStatusText = checkStatusText;	
		}

		public bool IsSelected
		{
			get { return _isSelected; }
			set
			{
				SetProperty(ref _isSelected, value);
				// IsSelectedImage depends on IsSelected, so bindings must be told it changed too.
				OnPropertyChanged(nameof(IsSelectedImage));
			}
		}

		public ImageSource IsSelectedImage
		{
			// Null when unselected; when selected, the disabled variant is used in read-only mode,
			// otherwise the active one.
			get => IsSelected 
					? BaseAppSettings.Instance.IsReadOnlyMode 
						? ImageSourceHelper.GetImageSource("selection_active_disabled") 
						: ImageSourceHelper.GetImageSource("selection_active") 
					: null;
		}
	}
}
