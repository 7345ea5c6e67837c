/*
 * A white panel that shows three centered, styled labels, with texts taken from the SSO web view
 * connection-error resources. It has no state or behavior beyond what the constructor sets up.
 */
using Common.Infrastructure.Extensions;
using Common.Resources;
using Common.UI.Extensions;
using Xamarin.Forms;

namespace Common.UI.Views.SingleSignOn
{
    public class WebViewErrorView : StackLayout
    {
        private Label _deviceNotConnectedLabel;

        private Label _checkInternetLabel;

        private Label _tryAgainLabel;

        public WebViewErrorView()
        {
            BackgroundColor = Color.White;
            // Only top padding is set, and it pushes the message down by one of two
            // device-dependent amounts.
            Padding = new Thickness(0, DeviceExtensions.OnDevice(58, 75), 0, 0);
            Spacing = 0;

            _deviceNotConnectedLabel = new Label
            {
                HorizontalTextAlignment = TextAlignment.Center,
                Text = Resources.SsoWebViewConnectionError,
                Margin = new Thickness(0, 0, 0, 10)
            };

            _checkInternetLabel = new Label
            {
                HorizontalTextAlignment = TextAlignment.Center,
                Text = Resources.SsoWebViewCheckConnection
            };

            _tryAgainLabel = new Label
            {
                HorizontalTextAlignment = TextAlignment.Center,
                Text = Resources.SsoWebViewTryAgain
            };

            Children.Add(_deviceNotConnectedLabel);
            Children.Add(_checkInternetLabel);
            Children.Add(_tryAgainLabel);

            // The first label uses the title style and the other two share the message style.
            _deviceNotConnectedLabel.SetStyle(AppResources.Styles.SsoWebViewErrorTitleLabel);
            _checkInternetLabel.SetStyle(AppResources.Styles.SsoWebViewErrorMessageLabel);
            _tryAgainLabel.SetStyle(AppResources.Styles.SsoWebViewErrorMessageLabel);
        }
    }
}
