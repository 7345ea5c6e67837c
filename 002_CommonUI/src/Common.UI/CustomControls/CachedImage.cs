using Common.Helpers;
using Xamarin.Forms;

namespace Common.UI.CustomControls
{
    /// <summary>
    ///  An image from the app's drawables, decoded once and kept.
    /// </summary>
    public class CachedImage : Image
    {
        public static readonly BindableProperty ImageResourseIdProperty = BindingHelper.Create<CachedImage, string>(nameof(ImageResourseId));

        public string ImageResourseId
        {
            get => (string)GetValue(ImageResourseIdProperty);
            set => SetValue(ImageResourseIdProperty, value);
        }
    }
}
