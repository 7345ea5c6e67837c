/*
 * Pairs an application type with the command that acts on it in the menu.
 */
using System.Windows.Input;
using Common.Enums;
using Common.ViewModels;

namespace RealTime.ViewModels.Home.Master
{
    public class ApplicationItemViewModel : BaseViewModel
    {
        public ApplicationType ApplicationType { get; set; }

        public ICommand Command { get; set; }
    }
}
