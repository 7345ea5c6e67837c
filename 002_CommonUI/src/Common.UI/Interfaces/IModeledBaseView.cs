/*
 * A view that exposes its base view model and has a step that sets its context.
 */
using Common.ViewModels;

namespace Common.UI.Interfaces
{
    public interface IModeledBaseView
    {
        BaseViewModel BaseModel { get; }

        void SetContext();
    }
}
