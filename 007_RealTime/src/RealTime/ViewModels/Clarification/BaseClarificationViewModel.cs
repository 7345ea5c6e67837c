/*
 * A shared base for single-message clarification screens exposing title, message, image and one
 * button. Derived screens set these properties in their constructors.
 */
using System.Windows.Input;
using Common.Analytics;
using Common.Infrastructure.Interfaces;
using Common.ViewModels;
using Xamarin.Forms;

namespace RealTime.ViewModels.Clarification
{
    public abstract class BaseClarificationViewModel : BasePageViewModel
    {
        public string Title { get; protected set; }
        public string Message { get; protected set; }
        public ImageSource ImageSource { get; protected set; }
        public string ButtonText { get; protected set; }
        public ICommand ButtonCommand { get; protected set; }

        protected BaseClarificationViewModel(INavigationService navigationService, IDialogService dialogService)
            : base(navigationService, dialogService)
        {
            // By default the button just navigates back, and subclasses may overwrite this after
            // base construction.
            ButtonCommand = BackCommand;
        }
    }
}
