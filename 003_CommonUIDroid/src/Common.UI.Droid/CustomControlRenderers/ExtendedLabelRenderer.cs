/*
 * Android fast label renderer for the extended label. On element change it adds an underline paint
 * flag and, for clickable labels, a colour list for pressed, enabled and disabled states. During
 * measurement of multi-line text it reports truncation to the element and, when the width is not
 * exact, narrows the view to its widest laid-out line.
 */
using System;
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.Views;
using Common.UI.CustomControls;
using Common.UI.Droid.CustomControlRenderers;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using ALabel = Xamarin.Forms.Label;
using FastRenderer = Xamarin.Forms.Platform.Android.FastRenderers.LabelRenderer;

[assembly: ExportRenderer(typeof(ExtendedLabel), typeof(ExtendedLabelRenderer))]
namespace Common.UI.Droid.CustomControlRenderers
{
	public class ExtendedLabelRenderer : FastRenderer
	{
        public ExtendedLabelRenderer(Context context) : base(context)
        {
        }

		private ExtendedLabel ExtendedLabel => Element as ExtendedLabel;

		protected override void OnElementChanged(ElementChangedEventArgs<ALabel> eventArgs)
		{
            if (eventArgs == null)
                throw new ArgumentNullException(nameof(eventArgs));

            base.OnElementChanged(eventArgs);

            if (eventArgs.NewElement != null)
            {
                if (ExtendedLabel.Underlined)
                    PaintFlags |= PaintFlags.UnderlineText;

                if (ExtendedLabel.Clickable)
                {
                    // Android picks the first state set that matches, so pressed-and-enabled
                    // (light blue) must come before plain enabled. A fully transparent text
                    // colour, such as an unset one, becomes black when enabled, while disabled
                    // keeps the raw colour.
                    int[] enabled = {Android.Resource.Attribute.StateEnabled};
                    int[] pressedStates = {Android.Resource.Attribute.StatePressed, Android.Resource.Attribute.StateEnabled};
					int[] disabled = {-Android.Resource.Attribute.StateEnabled};

                    var textColor = ExtendedLabel.TextColor.ToAndroid();
                    if (textColor.A == 0)
                        textColor = Android.Graphics.Color.Black;

                    SetTextColor(new ColorStateList(new[] {pressedStates, enabled, disabled},
                                                    new[] {(int) Android.Graphics.Color.LightBlue, (int) textColor, (int) ExtendedLabel.TextColor.ToAndroid()}));
                }
            }
        }
		
		protected override void OnMeasure(int widthMeasureSpec, int heightMeasureSpec)
		{
			base.OnMeasure(widthMeasureSpec, heightMeasureSpec);

			// IsTruncated compares the laid-out line count with the element's MaxLines.
			if (Layout != null && MaxLines > 1)
			{
				ExtendedLabel.IsTruncated = Layout.LineCount > ExtendedLabel.MaxLines;

				var mode = MeasureSpec.GetMode(widthMeasureSpec);
				if (mode != MeasureSpecMode.Exactly)
				{
					// Wrapped text can measure wider than its longest line, so it is measured
					// again at most at that width. For example, a widest line of 182.3 plus
					// compound padding of 8 and 8 gives 199; if 199 is less than the measured
					// width, the label is measured again with an AtMost limit of 199.
					var width = (int)Math.Ceiling(GetMaxLineWidth(Layout)) + CompoundPaddingLeft + CompoundPaddingRight;
					if (width < MeasuredWidth)
					{
						base.OnMeasure(MeasureSpec.MakeMeasureSpec(width, MeasureSpecMode.AtMost), heightMeasureSpec);
					}
				}
			}
		}

		/// <summary>
		/// Returns the widest line width in pixels, or 0 when the layout has no lines.
		/// </summary>
		private static float GetMaxLineWidth(Android.Text.Layout layout)
		{
			var textWidth = 0f;
			var lineCount = layout.LineCount;
			for (var i = 0; i < lineCount; i++)
			{
				if (layout.GetLineWidth(i) > textWidth)
					textWidth = layout.GetLineWidth(i);
			}

			return textWidth;
		}
	}
}
