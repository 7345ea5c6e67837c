using System.IO;
using Xamarin.Forms;

namespace Common.Helpers
{
    /// <summary>
    ///  Names of the app's images: iOS keeps them in folders, Android by file name only.
    /// </summary>
    public static class ImageSourceHelper
    {
        public static ImageSource GetImageSource(string iOSIconName, string folderName = "")
        {
            var path = string.IsNullOrEmpty(folderName) ? iOSIconName : Path.Combine(folderName, iOSIconName);
            return ImageSource.FromFile(GetImagePath(path));
        }

        public static string GetImagePath(string path)
        {
            return Device.RuntimePlatform == Device.iOS ? path : Path.GetFileNameWithoutExtension(path);
        }
    }
}
