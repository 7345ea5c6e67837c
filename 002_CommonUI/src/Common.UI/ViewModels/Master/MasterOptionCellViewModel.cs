/*
 * View model for one row of the master menu, holding its text, command, display flags and a
 * selection state that raises change notifications; the constructor turns navigation on by
 * default.
 */
using System.Windows.Input;
using Xamarin.Forms;
using Common.Infrastructure.Interfaces;
using Common.ViewModels;

namespace Common.UI.ViewModels.Master
{
	public class MasterOptionCellViewModel : BaseCellViewModel
	{
		private bool _isSelected;

        public MasterOptionCellViewModel(IDialogService dialogService, INavigationService navigationService) 
			: base(dialogService, navigationService)
		{
			IsNeedNavigation = true;
		}

        public string Text { get; set; }

		public ICommand Command { get; set; }

		public bool IsSubMenu { get; set; }

		public bool IsHeaderMenu { get; set; }

		public bool IsSeparatorVisible { get; set; }
			
		public bool IsSelected
		{ 
			get => _isSelected ;
			set => SetProperty(ref _isSelected, value);
		}

		public bool IsNeedNavigation { get; set; }

		/// <summary>
		/// The image name string becomes an ImageSource through the Xamarin.Forms implicit
		/// conversion.
		/// </summary>
		public ImageSource DetailsArrow => (ImageSource)"menu_details_icon";
	}
}
