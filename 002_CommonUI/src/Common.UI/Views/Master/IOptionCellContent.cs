/*
 * Option cell content that sets up its own bindings.
 */
namespace Common.UI.Views.Master
{
    public interface IOptionCellContent
    {
        void SetBindings();
    }
}
