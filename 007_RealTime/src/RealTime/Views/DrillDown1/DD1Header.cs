/*
 * Drill-down header that sets four column width shares (summing to 1.0) and start-aligns the first
 * column's text.
 */
using RealTime.Views.DrillDownBase;
using Xamarin.Forms;

namespace RealTime.Views.DrillDown1
{
    public class DD1Header : DDBaseHeader
    {
        private readonly double[] _dd1Proportions = { 0.32, 0.23, 0.23, 0.22 };

        protected override double[] Proportions => _dd1Proportions;

        protected override LayoutOptions FirstColumnTextHorisontalAlignment => LayoutOptions.Start;
    }
}
