/*
 * View model for one segment of a segmented control. It exposes bindable text and a selection
 * flag, and reports selection to an injected command.
 */
using System.Windows.Input;
using Common.ViewModels;

namespace Common.UI.ViewModels
{
    public class SegmentedItemViewModel : BaseViewModel
    {
        string _text;
        public string Text
        {
            get => _text;
            set => SetProperty(ref _text, value);
        }

        bool _isSelected;

        public bool IsSelected
        {
            get => _isSelected;
            set
            {
                // Runs the command only when SetProperty reports a change and the new value is
                // true. Setting false, or setting true twice, never runs it, so deselection is
                // never reported.
                if (SetProperty(ref _isSelected, value) && _isSelected)
                {
                    SelectedCommand?.Execute(IsSelected);
                }
            }
        }

        /// <summary>
        /// Write-only from outside (private getter), so owners can assign the callback but not read
        /// or invoke it through this item.
        /// </summary>
        public ICommand SelectedCommand { private get; set; }
    }
}
