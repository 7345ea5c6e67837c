/*
 * Supplies splash-screen HTML to shared code by reading the three_dots.html asset bundled with the
 * Android app into a string. Disposing the reader also closes the asset stream.
 */
using System.IO;
using Android.App;
using Common.UI.Providers.Interfaces;
[assembly: Xamarin.Forms.Dependency(typeof(Common.UI.Droid.Providers.SplashScreenContentProvider))]

namespace Common.UI.Droid.Providers
{
    public class SplashScreenContentProvider : ISplashScreenContentProvider
    {
        public string GetSplashScreenHtmlContent()
        {
            string content;
            using (var reader = new StreamReader(Application.Context.Assets.Open("three_dots.html")))
            {
                content = reader.ReadToEnd();
            }

            return content;
        }
    }
}
