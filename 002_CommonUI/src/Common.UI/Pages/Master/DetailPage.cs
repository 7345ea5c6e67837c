using Common.UI.ViewModels.Master;
using Xamarin.Forms;

namespace Common.UI.Pages.Master
{
    /// <summary>
    ///  A page shown as the detail of the side-menu flyout; like the other pages it shows the API error alerts.
    /// </summary>
    public abstract class DetailPage<T> : BaseNotifiedPage<T> where T : DetailPageViewModel
    {
        public static readonly BindableProperty IsLoadingProperty =
            BindableProperty.Create(nameof(IsLoading), typeof(bool), typeof(DetailPage<T>), false);

        protected DetailPage(bool hasNavigationBar = true, bool hasFooterBar = false, bool hasProgressBar = true, bool hasLightBackground = false)
            : base(hasNavigationBar, hasFooterBar, hasProgressBar, hasLightBackground)
        {
        }

        public bool IsLoading
        {
            get => (bool)GetValue(IsLoadingProperty);
            set => SetValue(IsLoadingProperty, value);
        }
    }
}
