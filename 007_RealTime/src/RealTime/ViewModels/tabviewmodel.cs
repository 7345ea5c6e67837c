/*
 * Bindable state for one navigation tab: a title, a command, a selected flag, and the image to
 * show for that state.
 */
using System.Windows.Input;
using Common.ViewModels;
using Xamarin.Forms;

namespace RealTime.ViewModels
{
    public class TabViewModel : BaseViewModel
    {
        private bool _isSelected;

        public string Title { get; set; }

        public bool IsSelected
        {
            get => _isSelected;
            set
            {
                // The image notification fires only when the value really changes, because
                // SetProperty reports whether it stored a new value.
                if (SetProperty(ref _isSelected, value))
                {
                    OnPropertyChanged(nameof(ImageSource));
                }
            }
        }

        public ImageSource ImageSource => IsSelected
            ? ImageSourceSelected
            : ImageSourceUnselected;

        /// <summary>
        /// The getter is private, so bindings use ImageSource, which picks between the two images.
        /// </summary>
        public ImageSource ImageSourceSelected { private get; set; }

        public ImageSource ImageSourceUnselected { private get; set; }

        public ICommand SelectedCommand { get; set; }
    }
}
