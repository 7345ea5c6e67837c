using Xamarin.Forms;

namespace RealTime.Views.DrillDownBase
{
    /// <summary>
    /// The frame around a drill-down list's header.
    /// </summary>
    public class HeaderFrame : Frame
    {
        public HeaderFrame()
        {
            Padding = 0;
            HasShadow = false;
            BackgroundColor = Color.Transparent;
        }
    }
}
