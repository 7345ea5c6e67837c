/*
 * On Android, shows the splash-screen HTML from the registered content provider in a disabled web
 * view; other platforms get empty HTML.
 */
using Common.UI.Providers.Interfaces;
using Xamarin.Forms;

namespace Common.UI.CustomContorls
{
    public class AnimatedSvgLoader : ExtendedWebView
    {
        public AnimatedSvgLoader()
        {
            Source = new HtmlWebViewSource { Html = Device.RuntimePlatform == Device.Android ? DependencyService.Get<ISplashScreenContentProvider>().GetSplashScreenHtmlContent() : string.Empty };
            IsEnabled = false;
        }
    }
}
