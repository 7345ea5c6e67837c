/*
 * Holds the detail page's view model, which can be read and replaced.
 */
namespace Common.UI.ViewModels.Master
{
    public interface IDetailPageHolder
    {
        DetailPageViewModel DetailViewModel { get; set; }
    }
}
