/*
 * Represents one row of the metric editor: a metric with its color and a check mark that decides
 * whether it is shown. Changes report back through OnCheckChangedAction so the page can update its
 * Done button.
 */
using System;
using System.Windows.Input;
using Common.Analytics;
using Common.Infrastructure;
using Common.Infrastructure.Interfaces;
using Common.Services;
using Common.UI.CustomControls.ColorPicker.Abstract;
using Common.ViewModels;
using RealTime.Analytics;
using Xamarin.Forms;

namespace RealTime.ViewModels.EditMetrics
{
    public class EditMetricItemViewModel : BaseCellViewModel, IColorSelectableModel
    {
        private Color _color;
        private bool _hasCkeked;

        public EditMetricItemViewModel(INavigationService navigationService, IDialogService dialogService) : base(dialogService, navigationService)
        {
        }

        public int Id { get; set; }
        public string Name { get; set; }
        public Color DefaultColor { get; set; }

        public Color Color
        {
            get { return _color; }
            set
            {
                // A new color counts as a change only for saved metrics. The tracking event fires
                // for any color other than the default.
                if (SetProperty(ref _color, value))
                {
                    if (IsSavedItem)
                    {
                        HasChanged = true;
                        OnCheckChangedAction?.Invoke();
                    }
                    
                    if(value != DefaultColor)
                        AnalyticsService.Instance.TrackEvent(new MetricColorChangedEvent(Name));
                }
            }
        }

        public bool HasChecked
        {
            get { return _hasCkeked; }
            set
            {
                _hasCkeked = value;
                OnPropertyChanged(nameof(HasChecked));
                // CheckedImage depends on this flag, so it is refreshed as well.
                OnPropertyChanged(nameof(CheckedImage));
            }
        }

        public bool HasChanged { get; set; }

        public bool IsSavedItem { get; set; }
        public int SequenceNumber { get; set; }

        public Action OnCheckChangedAction { get; set; }
        public ImageSource CheckedImage => ImageSource.FromFile(_hasCkeked ? "checked" : "unchecked");

        private ICommand _checkedCommand;

        /// <summary>
        /// Marks the row as changed before toggling it, then notifies the page.
        /// </summary>
        public ICommand CheckedCommand => _checkedCommand ?? (_checkedCommand = new ThreadSafeCommand(() =>
        {
            HasChanged = true;
            HasChecked = !HasChecked;
            OnCheckChangedAction?.Invoke();
        }));
    }
}
