namespace Common.UI.Providers.Interfaces
{
    /// <summary>
    ///  The splash screen's animation; the platform hands it to DependencyService.
    /// </summary>
    public interface ISplashScreenContentProvider
    {
        string GetSplashScreenHtmlContent();
    }
}
