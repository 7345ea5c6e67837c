// Stand-in for OxyPlot.Xamarin.Forms: the view that holds a plot model, and the colour conversions
// between OxyPlot and Xamarin.Forms. Nothing is drawn; the text host shows the model's series.
using Xamarin.Forms;

namespace OxyPlot.Xamarin.Forms
{
    public class PlotView : View
    {
        public static readonly BindableProperty ModelProperty =
            BindableProperty.Create(nameof(Model), typeof(PlotModel), typeof(PlotView));

        public PlotModel Model
        {
            get => (PlotModel)GetValue(ModelProperty);
            set => SetValue(ModelProperty, value);
        }
    }

    public static class ConverterExtensions
    {
        public static OxyColor ToOxyColor(this Color color)
            => OxyColor.FromArgb(ToByte(color.A), ToByte(color.R), ToByte(color.G), ToByte(color.B));

        public static Color ToXamarinForms(this OxyColor color)
            => Color.FromRgba(color.R, color.G, color.B, color.A);

        private static byte ToByte(double value) => (byte)System.Math.Round(value * 255);
    }
}
