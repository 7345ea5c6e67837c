/*
 * Adds a typed view-model accessor to ExtendedCell; the generic cell only has the args
 * constructor, so derived cells must pass args through.
 */
using Common.ViewModels;

namespace Common.UI.CustomControls
{
    public abstract class BaseCell : ExtendedCell
    {
        protected BaseCell()
        {
        }

        protected BaseCell(object args)
            : base(args)
        {
        }
    }

    public abstract class BaseCell<TViewModel> : BaseCell where TViewModel : BaseViewModel
    {
        protected BaseCell(object args)
            : base(args)
        {
        }

        /// <summary>
        /// Null when the binding context is unset or is not a TViewModel.
        /// </summary>
        public TViewModel Model => BindingContext as TViewModel;
    }
}
