/*
 * Loads a Forms image source into a native ImageView with the file image handler. The method is
 * async void, so callers get control back before loading finishes and cannot await it.
 */
using System;
using System.Threading;
using Android.Widget;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

namespace Common.UI.Droid.Extensions
{
    public static class ImageExtension
    {
        public static async void SetSource(this ImageView imageView, ImageSource imageSource) {
            var handler = new FileImageSourceHandler();

            await handler.LoadImageAsync(imageSource, imageView, CancellationToken.None)
                .ConfigureAwait(false);
        }
    }
}
