/*
 * Holds one table row of a drill-down page: a location or time string, text and a numeric value
 * for each of three columns, and an Id that decides whether the row shows.
 */
using Common.Infrastructure.Interfaces;
using Common.UI.CustomControls;
using Common.ViewModels;
using RealTime.Infrastructure.Metrics;
using Xamarin.Forms;

namespace RealTime.ViewModels.DrillDownBase
{
    public class DDBaseItemViewModel : BaseCellViewModel, IIdentifiedItem
    {
        private long _id;

        public DDBaseItemViewModel(INavigationService navigationService, IDialogService dialogService)
            : base(dialogService, navigationService)
        {
        }

        /// <summary>
        /// CellBackgroundColor and IsVisible both derive from Id, so setting Id raises change
        /// events for both.
        /// </summary>
        public long Id
        {
            get => _id;
            set
            {
                _id = value;
                OnPropertyChanged($"{nameof(CellBackgroundColor)}");
                OnPropertyChanged($"{nameof(IsVisible)}");
            }
        }

        public string LocationTimeString { get; set; }
        public decimal ActualValue { get; set; }
        public string ActualString { get; set; }
        public decimal ForecastValue { get; set; }
        public string ForecastString { get; set; }
        public decimal DeltaValue { get; set; }
        public string DeltaString { get; set; }
        public virtual Color CellBackgroundColor => Color.Transparent;
        /// <summary>
        /// An Id of -1 or lower hides the row.
        /// </summary>
        public bool IsVisible => Id > -1;
    }
}
