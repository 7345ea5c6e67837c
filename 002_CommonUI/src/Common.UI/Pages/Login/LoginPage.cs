using Common.Enums;
using Common.Resources;
using Common.UI.ViewModels.Login;
using Common.UI.Views;
using Common.UI.Views.Login;

namespace Common.UI.Pages.Login
{
    /// <summary>
    ///  The log-in screen: the logo, the log-in form and the footer with the server address link.
    /// </summary>
    public class LoginPage<TViewModel> : BaseLoginPage<TViewModel, LoginForm, LoginFooter>
        where TViewModel : LoginViewModel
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
            FormView.ViewModel = ViewModel.LoginFormViewModel;
        }

        protected override void RebuildLayout(PageOrientations orientation)
        {
            RebuildLayout(orientation, TopPadding, AppResources.Constants.SpacingBetweenLogoImageAndForm);
        }
    }
}
