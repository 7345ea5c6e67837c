/*
 * A list row with an Id and a notifying Name. It highlights itself when its Id equals the key of
 * the current location in BaseAppSettings.
 */
using Common.Infrastructure.AppState;
using Common.Infrastructure.Interfaces;
using Common.Resources;
using Xamarin.Forms;

namespace Common.ViewModels.SelectLocation
{
    /// <summary>
    ///  A location in the list the user picks from.
    /// </summary>
    public class SelectLocationItemViewModel : BaseCellViewModel
    {
        private string _name;

        public SelectLocationItemViewModel(IDialogService dialogService, INavigationService navigationService)
            : base(dialogService, navigationService)
        {
        }

        public long Id { get; set; }

        public string Name
        {
            get => _name;
            set => SetProperty(ref _name, value);
        }

        /// <summary>
        /// False when BaseAppSettings.Instance is null, because comparing a long with a null long?
        /// gives false.
        /// </summary>
        public bool IsCurrentLocation => Id == BaseAppSettings.Instance?.CurrentLocation.Key;

        /// <summary>
        /// Computed on each read, with no change notification of its own.
        /// </summary>
        public Color CellBackgroundColor => IsCurrentLocation ? AppResources.Colors.Navi800 : Color.Transparent;

        public ImageSource DetailsArrow => "icon_details_arrow";
    }
}
