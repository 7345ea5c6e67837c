/*
 * Abstract base for one selectable picker entry: subclasses set the identity and supply the
 * selection flag, the command that toggles it and its icon.
 */
using System.Windows.Input;
using Common.ViewModels;
using Xamarin.Forms;

namespace RealTime.ViewModels.Picker
{
    public abstract class BasePickerItemViewModel : BaseViewModel
    {
        public long Id { get; protected set; }

        public string Name { get; protected set; }

        public abstract bool IsSelected { get; set; }

        public abstract ICommand ChangeIsSelectedStateCommand { get; }

        public abstract ImageSource SelectedStateIcon { get; }
    }
}
