/*
 * An abstract base view model that adds no members to BaseViewModel.
 */
using Common.ViewModels;

namespace Common.UI.ViewModels
{
    public abstract class EnumerableViewModel : BaseViewModel
    {
    }
}
