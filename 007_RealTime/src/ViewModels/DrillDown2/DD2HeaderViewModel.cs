/*
 * Header for the second drill-down table. The first column carries the time title, and up and down
 * arrow icons replace the base sort icons.
 */
using RealTime.ViewModels.DrillDownBase;
using Xamarin.Forms;

namespace RealTime.ViewModels.DrillDown2
{
    public class DD2HeaderViewModel : DDBaseHeaderViewModel
    {
        public DD2HeaderViewModel()
        {            
            LocationTimeTitle = MobileResources.HeaderTimeTitle;
        }

        protected override ImageSource SortIcon => Common.Helpers.ImageSourceHelper.GetImageSource(iOSIconName: "icon_sort_arrow_up");
        protected override ImageSource SortIconDesc => Common.Helpers.ImageSourceHelper.GetImageSource(iOSIconName: "icon_sort_arrow_down");
    }
}
