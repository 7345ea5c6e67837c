/*
 * A drill-down row: the first column takes 0.22 of the width and each of the three value columns
 * 0.26.
 */
using RealTime.Views.DrillDownBase;

namespace RealTime.Views.DrillDown2
{
    public class DD2Cell : DDBaseCell
    {
        private readonly double[] _dd2Proportions = { 0.22, 0.26, 0.26, 0.26 };

        protected override double[] Proportions => _dd2Proportions;
    }
}
