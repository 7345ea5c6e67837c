/*
 * Requires a settable Color on any model a color picker can change.
 */
using System.Collections.Generic;
using Xamarin.Forms;

namespace Common.UI.CustomControls.ColorPicker.Abstract
{
    public interface IColorSelectableModel
    {
        Color Color { get; set; }
    }
}
