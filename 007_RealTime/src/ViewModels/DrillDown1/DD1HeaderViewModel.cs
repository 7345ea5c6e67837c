/*
 * Header for the first drill-down table, whose first column carries the location title.
 */
using RealTime.ViewModels.DrillDownBase;

namespace RealTime.ViewModels.DrillDown1
{
    public class DD1HeaderViewModel : DDBaseHeaderViewModel
    {
        public DD1HeaderViewModel()
        {
            LocationTimeTitle = MobileResources.HeaderLocationTitle;
        }
    }
}
