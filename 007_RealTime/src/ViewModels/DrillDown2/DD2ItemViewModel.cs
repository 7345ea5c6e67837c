/*
 * Row for one time span of a metric in the second drill-down table. StartDateTime gives the
 * chronological order used for chart selection, and the selection state drives the row's
 * highlight.
 */
using Common.Infrastructure.Interfaces;
using Common.Resources;
using RealTime.Infrastructure.Metrics;
using RealTime.ViewModels.DrillDownBase;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace RealTime.ViewModels.DrillDown2
{
    public class DD2ItemViewModel : DDBaseItemViewModel, IMetricValue
    {
        private bool _isSelected;

        public DD2ItemViewModel(INavigationService navigationService, IDialogService dialogService)
            : base(navigationService, dialogService)
        {
        }

        public DateTime StartDateTime { get; set; }
        public Color SelectionColor { get; set; }
        public bool IsMostRecentSpan { get; set; }

        public bool IsSelected
        {
            get => _isSelected;
            set
            {
                // Raises CellBackgroundColor only when the value actually changes.
                if (_isSelected != value)
                {
                    _isSelected = value;
                    OnPropertyChanged($"{nameof(CellBackgroundColor)}");
                }
            }
        }

        public override Color CellBackgroundColor
        {
            get
            {
                // Selection takes precedence; otherwise the most recent span gets Navi800 and
                // other spans Navi900. DD2MetricModel.Invalidate assigns SelectionColor.
                if (IsSelected)
                    return SelectionColor;
                return IsMostRecentSpan ? AppResources.Colors.Navi800 : AppResources.Colors.Navi900;
            }
        }
    }
}
