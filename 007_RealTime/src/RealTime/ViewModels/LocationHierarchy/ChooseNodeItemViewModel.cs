/*
 * A selectable row in a location hierarchy. The base constructor takes the dialog service first,
 * so arguments are passed in reverse of this constructor's order.
 */
using Common.Infrastructure.Interfaces;
using Common.ViewModels;

namespace RealTime.ViewModels.LocationHierarchy
{
    public class ChooseNodeItemViewModel : BaseCellViewModel
    {
        public long? ParentId { get; set; }

        public long LocationId { get; set; }

        public string Name { get; set; }

        public bool IsLocation { get; set; }

        public ChooseNodeItemViewModel(INavigationService navigationService, IDialogService dialogService)
            : base(dialogService, navigationService)
        { }
    }
}
