/*
 * Android fast frame renderer that swaps the frame background for a gradient shape when a circle
 * or custom corners are requested, and keeps that shape's stroke in step with BorderColor and
 * BorderWidth. A background colour change rebuilds the shape, while a border change only restrokes
 * the current background. Stroking happens only while the background is a gradient drawable.
 */
using System;
using System.ComponentModel;
using Android.Content;
using Android.Graphics.Drawables;
using Common.UI.CustomControls;
using Common.UI.Droid.CustomControlRenderers;
using Common.UI.Droid.Helpers;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using AFrame = Xamarin.Forms.Frame;
using FastRenderer = Xamarin.Forms.Platform.Android.FastRenderers.FrameRenderer;

[assembly: ExportRenderer(typeof(ExtendedFrame), typeof(ExtendedFrameRenderer))]
namespace Common.UI.Droid.CustomControlRenderers
{
	public class ExtendedFrameRenderer : FastRenderer
	{
		public ExtendedFrameRenderer(Context context) : base(context)
		{
		}
		
		private ExtendedFrame Frame => Element as ExtendedFrame;

		protected override void OnElementChanged(ElementChangedEventArgs<AFrame> e)
		{
			base.OnElementChanged(e);

			SetBackgroundDrawable();
			SetBorder();
		}

		protected override void OnElementPropertyChanged (object sender, PropertyChangedEventArgs eventArgs)
		{
			if (eventArgs == null)
				throw new ArgumentNullException(nameof(eventArgs));
			
			base.OnElementPropertyChanged (sender, eventArgs);

			if (eventArgs.PropertyName == VisualElement.BackgroundColorProperty.PropertyName)
				SetBackgroundDrawable();

			if (eventArgs.PropertyName == AFrame.BorderColorProperty.PropertyName || eventArgs.PropertyName == ExtendedFrame.BorderWidthProperty.PropertyName)
				SetBorder();
		}
		
		/// <summary>
		/// Without circle or custom corners the base renderer's background stays in place. The
		/// radius is cast to int before the dp conversion, so 4.7 becomes 4 dp. The border is
		/// reapplied because a new shape starts without a stroke.
		/// </summary>
		private void SetBackgroundDrawable()
		{
			if (Frame.IsCircle || Frame.CustomCorners.HasValue)
			{
				using var shape = new GradientDrawable();
				
				if (Frame.IsCircle)
					shape.SetShape(ShapeType.Oval);
				
				if (Frame.CustomCorners.HasValue)
				{
					var data = Frame.CustomCorners.Value;
					
					DrawableHelper.ApplyCustomCorners(shape, data.corners, ((float) (int) data.radius).DpToPx(Context));	
				}
				
				shape.SetColor(Frame.BackgroundColor.ToAndroid());
				
				Background = shape;
				
				SetBorder();
			}
		}

		/// <summary>
		/// A default border colour sets a zero-width transparent stroke, which removes any earlier
		/// border.
		/// </summary>
		private void SetBorder()
		{
			if (Background is GradientDrawable backgroundGradient)
			{
				var borderColor = Frame.BorderColor;
				
				if (borderColor.IsDefault)
					backgroundGradient.SetStroke(0, Android.Graphics.Color.Transparent);
				else
					backgroundGradient.SetStroke(Frame.BorderWidth.DpToPx(), borderColor.ToAndroid());
			}
		}
	}
}
