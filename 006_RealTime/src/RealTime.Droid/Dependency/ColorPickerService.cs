/*
 * Keeps the colour options and title set beforehand. It shows the options as an action sheet on
 * the main page, ordered by OrderNumber, and matches the chosen text back to its option before
 * setting the item's colour.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Common.UI.CustomControls.ColorPicker.Abstract;
using Common.UI.CustomControls.ColorPicker.Models;

[assembly: Xamarin.Forms.Dependency(typeof(RealTime.Droid.Dependency.ColorPickerService))]

namespace RealTime.Droid.Dependency
{
    /// <summary>
    /// Lets the user pick a metric's colour from the app's colours, in a list over the page.
    /// </summary>
    public class ColorPickerService : IColorPickerService
    {
        /// <summary>
        /// Starts empty, so a picker shown before SetColorOptions offers only Cancel.
        /// </summary>
        private IDictionary<int, ExtendedColor> _colors = new Dictionary<int, ExtendedColor>();
        private string _title;

        public void SetColorOptions(IDictionary<int, ExtendedColor> colors)
        {
            _colors = colors;
        }

        public void SetPickerTitle(string title)
        {
            _title = title;
        }

        public async void ShowPicker(IColorSelectableModel item, Func<Task> onColorPicked = null)
        {
            var options = _colors.Values.OrderBy(color => color.OrderNumber).ToList();
            var page = Xamarin.Forms.Application.Current.MainPage;
            var picked = await page.DisplayActionSheet(_title, Common.CommonResources.CancelButton, null, options.Select(color => color.ColorName).ToArray()).ConfigureAwait(true);
            // Cancel, or a dismissed sheet, matches no option unless a colour has the same name,
            // and then nothing changes. With duplicate names, the first in OrderNumber order wins.
            var color = options.FirstOrDefault(option => option.ColorName == picked);

            if (color != null)
            {
                item.Color = color.Color;
                if (onColorPicked != null)
                {
                    await onColorPicked().ConfigureAwait(true);
                }
            }
        }
    }
}
