/*
 * An item with an id whose selection state can be read and set.
 */
namespace Common.UI.ViewModels.Selection
{
    public interface ISelectableViewModel
    {
        long Id { get; }

        bool IsSelected { get; set; }
    }
}
