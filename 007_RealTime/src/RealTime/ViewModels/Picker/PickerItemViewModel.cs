/*
 * Holds one selectable picker entry wrapping a model; it toggles its own selection through a
 * cached command and reports IsDirty by comparing the current selection with a baseline fixed in
 * the constructor.
 */
using System.Windows.Input;
using Common.Infrastructure;
using Xamarin.Forms;

namespace RealTime.ViewModels.Picker
{
    public class PickerItemViewModel<TModel> : BasePickerItemViewModel
    {
        private readonly bool _initialIsSelectedState;

        private bool _isSelected;

        private ICommand _changeIsSelectedStateCommand;

        public PickerItemViewModel(long id, string name, bool isSelected, bool isDirty, TModel model)
        {
            Id = id;
            Name = name;
            Model = model;

            // A dirty item starts with the opposite baseline: isSelected true with isDirty true
            // gives baseline false, so IsDirty stays true until the item is deselected.
            _initialIsSelectedState = isDirty ? !isSelected : isSelected;

            IsSelected = isSelected;
        }

        public TModel Model { get; }

        public bool IsDirty => IsSelected != _initialIsSelectedState;

        public override bool IsSelected
        {
            get => _isSelected;
            set
            {
                // The icon change is raised only when SetProperty reports a changed value.
                if (SetProperty(ref _isSelected, value))
                {
                    OnPropertyChanged(nameof(SelectedStateIcon));
                }
            }
        }

        public override ImageSource SelectedStateIcon => ImageSource.FromFile(IsSelected ? "checked" : "unchecked");

        public override ICommand ChangeIsSelectedStateCommand =>
            _changeIsSelectedStateCommand ?? (_changeIsSelectedStateCommand =
                new ThreadSafeCommand(OnChangeIsSelectedStateCommand, 300, false));

        private void OnChangeIsSelectedStateCommand()
        {
            IsSelected = !IsSelected;
        }
    }
}
