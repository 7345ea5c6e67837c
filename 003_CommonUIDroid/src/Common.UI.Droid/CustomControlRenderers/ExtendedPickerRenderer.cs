/*
 * Binds the Android picker renderer to ExtendedPicker and pushes its font, title colour,
 * alignment, background and border onto the native control. Creating the element applies all five
 * settings. Later property changes reapply only the setting that depends on that property. Border
 * and background share the control's Background slot, so whichever setter runs last decides what
 * is drawn. This is why SetBorderColor runs after SetBackgroungColor on creation.
 */
[assembly: Xamarin.Forms.ExportRenderer(typeof(Common.UI.CustomControls.ExtendedPicker), typeof(Common.UI.Droid.CustomControlRenderers.ExtendedPickerRenderer))]

namespace Common.UI.Droid.CustomControlRenderers
{
    using System;
    using System.ComponentModel;

    using Common.UI.CustomControls;
    using Common.UI.Droid.Extensions;

    using Android.Content;
    using Android.Graphics.Drawables;
    using Android.Widget;
    using Android.Views;

    using Xamarin.Forms;
    using Xamarin.Forms.Platform.Android;
    

    /// <summary> Extended Picker renderer </summary>
    public class ExtendedPickerRenderer : PickerRenderer
    {
		#region -- Public constructors --

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="context">The context.</param>
        public ExtendedPickerRenderer(Context context)
            : base(context)
        {
        }

		#endregion

		#region -- Private properties --

        /// <summary>
        /// Null when Element is not an ExtendedPicker, so every setter below expects an
        /// ExtendedPicker element.
        /// </summary>
        private ExtendedPicker Picker
            => Element as ExtendedPicker;

		#endregion
		
        #region -- Overrides --

        /// <inheritdoc />
        protected override void OnElementChanged(ElementChangedEventArgs<Picker> e)
		{
			base.OnElementChanged(e);

            SetFont();
            SetTextColor();
            SetTextAlignment();
            // When enabled, the border drawable set next replaces this plain fill.
            SetBackgroungColor();
            SetBorderColor();
        }

        /// <inheritdoc />
        protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs eventArgs)
		{
			if (eventArgs == null)
			{
                throw new ArgumentNullException(nameof(eventArgs));
			}

			base.OnElementPropertyChanged(sender, eventArgs);

			if (eventArgs.PropertyName == ExtendedPicker.FontProperty.PropertyName)
			{
                SetFont();
            }
			else if (eventArgs.PropertyName == VisualElement.IsEnabledProperty.PropertyName)
			{
                // Enabled state picks both the text colour and whether a stroked border or a plain
                // fill is drawn.
                SetTextColor();
                SetBorderColor();
            }
            else if (eventArgs.PropertyName == Xamarin.Forms.Picker.TitleColorProperty.PropertyName 
                     || eventArgs.PropertyName == ExtendedPicker.DisableTitleColorProperty.PropertyName)
			{
                SetTextColor();
			}
			else if (eventArgs.PropertyName == ExtendedPicker.XAlignProperty.PropertyName)
			{
                SetTextAlignment();
			}
			else if (eventArgs.PropertyName == VisualElement.BackgroundColorProperty.PropertyName)
			{
                SetBackgroungColor();
			}
            else if (eventArgs.PropertyName == ExtendedPicker.BorderColorProperty.PropertyName)
            {
                SetBorderColor();
            }
			else if (eventArgs.PropertyName == VisualElement.IsFocusedProperty.PropertyName)
			{
				// Only a loss of focus is forwarded, using default FocusRequestArgs.
				if (Element.IsFocused == false)
				{
					OnFocusChangeRequested(this, new VisualElement.FocusRequestArgs());
				}
			}
		}

        #endregion
		
        private void SetTextAlignment()
		{
			// Alignments other than these three leave the current gravity unchanged.
			switch (Picker.XAlign)
			{
				case Xamarin.Forms.TextAlignment.Center:
                    // Center centres the text on both axes; End and Start keep it vertically
                    // centred.
                    Control.Gravity = GravityFlags.Center;
                    break;

				case Xamarin.Forms.TextAlignment.End:
                    Control.Gravity = GravityFlags.CenterVertical | GravityFlags.Right;
                    break;

				case Xamarin.Forms.TextAlignment.Start:
                    Control.Gravity = GravityFlags.CenterVertical | GravityFlags.Left;
                    break;
			}
		}

        private void SetFont()
        {
            // A Default font yields null here and takes the fixed 17 dip system-font branch below.
            var font = Picker.Font != Font.Default ? Picker.Font.ToTypeface() : null;

            if (font != null)
            {
                Control.Typeface = font;
            }
            else
            {
                if (Picker.Font == Font.Default)
                {
                    // Default font: the system font at 17 dip, then return so the size line at the
                    // end is skipped.
                    Control.Typeface = Font.SystemFontOfSize(17).ToTypeface();
                    Control.SetTextSize(Android.Util.ComplexUnitType.Dip, 17);
                    return;
                }
            }

            // Custom fonts size in dip straight from FontSize, e.g. 14 gives 14 dip. This also
            // runs when ToTypeface returns null, leaving the typeface unchanged.
            Control.SetTextSize(Android.Util.ComplexUnitType.Dip, (float)Picker.Font.FontSize);
        }

        private void SetTextColor()
        {
            // Disabled pickers draw the title in DisableTitleColor instead of TitleColor.
            Control.SetTextColor( Element.IsEnabled ? Picker.TitleColor.ToAndroid() : Picker.DisableTitleColor.ToAndroid() );
        }

        private void SetBackgroungColor()
        {
            Control.SetBackgroundColor(Picker.BackgroundColor.ToAndroid());
        }

        private void SetBorderColor()
        {
            if (Element.IsEnabled)
            {
                using (var gradientDrawable = new GradientDrawable())
                {
                    gradientDrawable.SetColor(Picker.BackgroundColor.ToAndroid());
                    // BorderWidth is truncated to a whole number for the stroke width, so 1.8
                    // becomes 1.
                    gradientDrawable.SetStroke((int)Picker.BorderWidth, Picker.BorderColor.ToAndroid());
                    Control.Background = gradientDrawable;
                }
            }
            else
            {
                // A disabled picker shows only the fill colour with no stroke.
                Control.SetBackgroundColor(Picker.BackgroundColor.ToAndroid());
            }
        }
    }
}
