/*
 * Plain data holder pairing a Xamarin.Forms Color with a display name and an order number.
 */
using Xamarin.Forms;

namespace Common.UI.CustomControls.ColorPicker.Models
{
    public class ExtendedColor
    {
        public int OrderNumber { get; set; }
        public string ColorName { get; set; }        
        public Color Color { get; set; }
    }
}
