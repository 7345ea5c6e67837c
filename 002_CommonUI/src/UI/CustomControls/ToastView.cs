/*
 * Toast view showing a centered frame that holds a message label of at most two lines. The
 * constructor builds the label and frame, places the frame in a transparent stack, then applies
 * the shared toast style. SetStyle moves the style's background color from the label to the frame,
 * so the color fills the rounded frame.
 */
using static Common.Resources.AppResources;

using Xamarin.Forms;
using static Common.UI.Extensions.StyleExtensions;

using System;

namespace Common.UI.CustomControls
{
	/// <summary>
	/// Simple rounded rectangular view with some message label inside
	/// </summary>
	public class ToastView : ContentView
	{
		#region properties
		private readonly string _message;
		private ExtendedLabel _toastLabel;
		private ExtendedFrame _toastFrame;
		#endregion
		#region constructor
		public ToastView(string message)
		{
			_message = message;
			Initialize();
			BuildLayout();
			ApplyStyles();
		}
		#endregion
		#region methods
		/// <summary>
		/// Label, frame, stack and the view itself are all made input-transparent, so touches pass
		/// through to whatever lies beneath.
		/// </summary>
		public void Initialize()
		{
			_toastLabel = new ExtendedLabel
			{
				InputTransparent = true,
				Text = _message,
				HorizontalTextAlignment = TextAlignment.Center,
				MaxLines = 2
			};
			_toastFrame = new ExtendedFrame
			{
				HorizontalOptions = LayoutOptions.CenterAndExpand,
				VerticalOptions = LayoutOptions.CenterAndExpand,
				Padding = new Thickness(20),
				InputTransparent = true,
				Content = _toastLabel
			};
		}
		public void BuildLayout()
		{
			Content = new StackLayout
			{
				BackgroundColor = Color.Transparent,
				InputTransparent = true,
				Children = { _toastFrame }
			};
			InputTransparent = true;
		}
		public void ApplyStyles()
		{
			SetStyle(Styles.ToastLabelStyle);
		}
		public void SetStyle(ToastViewStyle style)
		{
			if (style == null)
			{
				throw new ArgumentNullException(nameof(style));
			}
			_toastLabel.SetStyle(style);
			// The color must be copied before the label's background is cleared, or the frame
			// would get the transparent color.
			_toastFrame.BackgroundColor = _toastLabel.BackgroundColor;
			_toastLabel.BackgroundColor = Color.Transparent;
			_toastFrame.CornerRadius = style.CornerRadius;
		}
		#endregion
	}
}
