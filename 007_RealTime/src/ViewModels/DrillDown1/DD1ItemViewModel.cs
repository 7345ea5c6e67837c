/*
 * Colors the row whose Id equals the current location's key with Navi800; other rows use the base
 * transparent color. Because the Id setter raises CellBackgroundColor, the color is recomputed
 * whenever Id changes.
 */
using Common.Infrastructure.Interfaces;
using Common.Resources;
using RealTime.ViewModels.DrillDownBase;
using Xamarin.Forms;

namespace RealTime.ViewModels.DrillDown1
{
    public class DD1ItemViewModel : DDBaseItemViewModel
    {
        public DD1ItemViewModel(INavigationService navigationService,
            IDialogService dialogService)
            : base(navigationService, dialogService)
        {
        }

        public override Color CellBackgroundColor => Id == AppSettings.Instance.CurrentLocation.Key
                                                     ? AppResources.Colors.Navi800
                                                     : base.CellBackgroundColor;
    }
}
