/*
 * Declares a color picker service: it takes int-keyed color options and a title, and shows a
 * picker for an item, with an optional async callback.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Common.UI.CustomControls.ColorPicker.Models;

namespace Common.UI.CustomControls.ColorPicker.Abstract
{
    public interface IColorPickerService
    {
        void SetColorOptions(IDictionary<int, ExtendedColor> colors);

        void SetPickerTitle(string title);

        void ShowPicker(IColorSelectableModel item, Func<Task> onColorPicked = null);
    }
}
