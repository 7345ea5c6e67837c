/*
 * Binds a view to a typed view model and pushes orientation changes into it. When the binding
 * context changes, each modeled view in Subviews gets a SetContext call.
 */
using Common.UI.Interfaces;
using Common.ViewModels;
using Core.Extensions;
using System.Linq;
using Common.Enums;

namespace Common.UI.Views
{
    public abstract class ModeledBaseView<TViewModel> : BaseView, IModeledBaseView where TViewModel : BaseViewModel
    {
        public TViewModel ViewModel
        {
            get
            {
                // This is a soft cast, so a BindingContext of another type reads as null rather
                // than throwing.
                return BindingContext as TViewModel;
            }
            set
            {
                BindingContext = value;
            }
        }

        public BaseViewModel BaseModel
        {
            get { return ViewModel; }
        }

        public virtual void SetContext()
        {
        }

        public override void OnOrientationChanged(PageOrientations orientation)
        {
            if(ViewModel != null)
            {
                // The view model is updated before the subviews hear of the change.
                ViewModel.Orientation = orientation;
            }
            base.OnOrientationChanged(orientation);
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();

            Subviews.OfType<IModeledBaseView>().ForEach(x => x.SetContext());
        }
    }
}
