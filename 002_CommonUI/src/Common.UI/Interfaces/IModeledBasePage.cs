/*
 * A page that takes its view model as an untyped object.
 */
namespace Common.UI.Interfaces
{
    public interface IModeledBasePage
    {
        void SetViewModel(object viewModel);
    }
}
