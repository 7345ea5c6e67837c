/*
 * Replaces the default renderer for every Xamarin.Forms Image. It keeps the base behaviour and,
 * whenever the element's AutomationId changes, passes the new value to SetAutomationId on this
 * renderer.
 */
[assembly: Xamarin.Forms.ExportRenderer(typeof(Xamarin.Forms.Image), typeof(Common.UI.Droid.CustomControlRenderers.ImageRenderer))]

namespace Common.UI.Droid.CustomControlRenderers
{
    using System;
    using System.ComponentModel;

    using Android.Content;
    using Android.Graphics;

    using Common.Infrastructure.Extensions;
    using Common.UI.CustomContorls;
    using Common.UI.Droid.Extensions;

    using Xamarin.Forms.Platform.Android;

    using FormsImage = Xamarin.Forms.Image;
    /// <summary>
    /// Image renderer.
    /// </summary>
    public class ImageRenderer : Xamarin.Forms.Platform.Android.ImageRenderer
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        public ImageRenderer(Context context) : base(context)
        {
        }

        /// <inheritdoc />
        protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs eventArgs)
        {
            // A null argument is rejected before the base handler runs.
            if (eventArgs == null)
            {
                throw new ArgumentNullException(nameof(eventArgs));
            }

            base.OnElementPropertyChanged(sender, eventArgs);

            // Changes to other properties get only the base handling.
            if (eventArgs.PropertyName == FormsImage.AutomationIdProperty.PropertyName)
            {
                this.SetAutomationId(Element.AutomationId);
            }
        }
    }
}
