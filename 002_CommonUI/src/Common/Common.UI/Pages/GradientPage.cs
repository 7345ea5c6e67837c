/*
 * Content page that carries a list of gradient colours, a bottom safe-area colour and a
 * keyboard-adjustment flag as bindable properties for renderers or bindings to read. The
 * constructor starts with a flat two-colour gradient chosen by how light the background is.
 * Subclasses grow or shrink the list with the protected helpers, which assign a new list rather
 * than edit the current one.
 */
using System.Collections.Generic;
using Common.Helpers;
using Common.Resources;
using System.Linq;
using Xamarin.Forms;

namespace Common.UI.Pages
{
	public class GradientPage : ContentPage
	{
		#region Bindable Properties

		public static readonly BindableProperty GradientColorsProperty =
			BindingHelper.Create<GradientPage, IList<Color>>(nameof(GradientColors));

		public static readonly BindableProperty BottomSafeAreaColorProperty =
			BindingHelper.Create<GradientPage, Color>(nameof(BottomSafeAreaColor), AppResources.Colors.IOSBottomSafeAreaBackground);

		public static readonly BindableProperty EnableKeyboardAdjustmentProperty =
			BindingHelper.Create<GradientPage, bool>(nameof(EnableKeyboardAdjustment));

		#endregion

		#region Properties

		public IList<Color> GradientColors
		{
			get => (IList<Color>)GetValue(GradientColorsProperty);
			protected set => SetValue(GradientColorsProperty, value);
		}

		public Color BottomSafeAreaColor
		{
			get => (Color)GetValue(BottomSafeAreaColorProperty);
			set => SetValue(BottomSafeAreaColorProperty, value);
		}

		public bool EnableKeyboardAdjustment
		{
			get => (bool)GetValue(EnableKeyboardAdjustmentProperty);
			set => SetValue(EnableKeyboardAdjustmentProperty, value);
		}

		#endregion

		#region Constructor

		public GradientPage(bool hasLightBackground)
		{
			var color = hasLightBackground ? AppResources.Colors.Gray100 : AppResources.Colors.Navi900;

			GradientColors = new List<Color> { color, color };
		}

		#endregion

		#region Methods

		protected void AddGradientColors(params Color[] colors)
		{
			// Copying into a new list and assigning it lets SetValue see a different reference and
			// raise a change; adding to the existing list in place would not.
			var oldGradient = new List<Color>(GradientColors);
			oldGradient.AddRange(colors);

			GradientColors = oldGradient;
		}

		protected void RemoveLastGradientColors(int count)
		{
			// For example, 4 colours with count 1 keep the first 3. A count larger than the list
			// gives a negative toTake and leaves the colours unchanged.
			var toTake = GradientColors.Count - count;

			if (toTake >= 0)
			{
				GradientColors = GradientColors.Take(toTake).ToList();
			}
		}

		#endregion
	}
}
