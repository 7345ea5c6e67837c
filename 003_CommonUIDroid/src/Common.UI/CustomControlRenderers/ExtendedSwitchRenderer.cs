/*
 * Renders ExtendedSwitch as a native switch with no on or off text. The thumb and track are tinted
 * with OnTintColor when the switch is on and with the app's gray text color when it is off. The
 * tint is applied once when the element is attached and again on every IsToggled change.
 */
using System;
using System.ComponentModel;
using Android.Content;
using Android.Graphics;
using Common.Resources;
using Common.UI.CustomControls;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
[assembly: Xamarin.Forms.ExportRenderer(typeof(Common.UI.CustomControls.ExtendedSwitch), typeof(Common.UI.Droid.CustomControlRenderers.ExtendedSwitchRenderer))]

namespace Common.UI.Droid.CustomControlRenderers
{
	public class ExtendedSwitchRenderer : SwitchRenderer
	{
		public ExtendedSwitchRenderer(Context context) : base(context)
		{
		}

	    private ExtendedSwitch ExtendedSwitch => Element as ExtendedSwitch;

		protected override void OnElementChanged(ElementChangedEventArgs<Switch> e)
		{
			base.OnElementChanged(e);

			// Only an ExtendedSwitch gets this styling; a plain Switch keeps the native text and
			// colors.
			if (ExtendedSwitch != null)
			{
                // Clearing TextOn and TextOff keeps text labels off the switch.
                Control.TextOn = string.Empty;
                Control.TextOff = string.Empty;
                SetTintColor();
			}
		}

		protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs eventArgs)
		{
			if (eventArgs == null)
			{
				throw new ArgumentNullException("eventArgs");
			}

			base.OnElementPropertyChanged(sender, eventArgs);

            // Only IsToggled re-tints, so a later change to OnTintColor shows only after the next
            // toggle.
            if (eventArgs.PropertyName == Switch.IsToggledProperty.PropertyName)
            {
                SetTintColor();
            }
		}

        private void SetTintColor()
        {
            Android.Graphics.Color tintColor = ExtendedSwitch.IsToggled
                ? ExtendedSwitch.OnTintColor.ToAndroid()
                : AppResources.Colors.GrayText.ToAndroid();
                
            // The thumb uses SrcAtop and the track uses SrcIn, so both take the same color while
            // each keeps the shape of its drawable.
            Control.ThumbDrawable.SetColorFilter(tintColor, PorterDuff.Mode.SrcAtop);
            Control.TrackDrawable.SetColorFilter(tintColor, PorterDuff.Mode.SrcIn);
        }
	}
}
