using Common.Enums;
using Common.Resources;
using Common.UI.ViewModels.HostName;
using Common.UI.Views.HostName;

namespace Common.UI.Pages.HostName
{
    /// <summary>
    ///  The server address screen: the logo, the address form and the note on the server versions.
    /// </summary>
    public class HostNamePage<TViewModel> : BaseLoginPage<TViewModel, HostNameForm, NoteFooter>
        where TViewModel : HostNameViewModel
    {
        private const double TopPadding = 20;

        public override void Initialize()
        {
            base.Initialize();
            LogoImage.Source = "logo_icon";
        }

        public override void SetContext()
        {
            base.SetContext();
            ViewModel.HostNameFormViewModel = FormView.ViewModel;
        }

        protected override void RebuildLayout(PageOrientations orientation)
        {
            RebuildLayout(orientation, TopPadding, AppResources.Constants.SpacingBetweenLogoImageAndForm);
        }
    }
}
