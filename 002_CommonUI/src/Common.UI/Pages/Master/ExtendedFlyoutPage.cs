using Common.Infrastructure.Interfaces;
using Common.UI.Interfaces;
using Common.UI.ViewModels.Master;
using Xamarin.Forms;

namespace Common.UI.Pages.Master
{
    /// <summary>
    ///  A flyout page whose side menu can be given a width.
    /// </summary>
    public class BaseExtendedFlyoutPage : FlyoutPage
    {
        public double? SideMenuWidth { get; set; }
    }

    /// <summary>
    ///  The flyout page of a <see cref="FlyoutPageViewModel"/>: the side menu opens and closes with the view model.
    /// </summary>
    public abstract class ExtendedFlyoutPage<T> : BaseExtendedFlyoutPage, IModeledBasePage, ILifecyclePage where T : FlyoutPageViewModel
    {
        protected ExtendedFlyoutPage()
        {
            this.SetBinding(IsPresentedProperty, nameof(FlyoutPageViewModel.IsPresented));
            this.SetBinding(IsGestureEnabledProperty, nameof(FlyoutPageViewModel.IsGestureEnabled));
        }

        public T ViewModel => BindingContext as T;

        public void SetViewModel(object viewModel)
        {
            BindingContext = viewModel;
        }

        public void OnAppResume()
        {
            (Detail as ILifecyclePage)?.OnAppResume();
        }
    }
}
