/*
 * Plain data holder for one cell context action: its caption, colour, command and command
 * parameter. None of the setters raise change notifications.
 */
using System.Windows.Input;
using Xamarin.Forms;

namespace Common.UI.ViewModels
{
    public class ContextActionViewModel
    {
        public string Text { get; set; }
        public Color Color { set; get; }
        public ICommand Command { get; set; }
        public object CommandParameter { get; set; }
    }
}
