/*
 * Describes a metric for presentation: its id, order, titles, color, dirty flag and list of
 * values.
 */
using System.Collections.Generic;
using Common.UI.CustomControls.ColorPicker.Abstract;
using Xamarin.Forms;

namespace RealTime.Infrastructure.Metrics
{
    public interface IPresenterDest : IColorSelectableModel
    {
        int MetricId { get; set; }
        int OrderNumber { get; set; }
        string Title { get; set; }
        string Subtitle { get; set; }
        /// <summary>
        /// Redeclares Color with new, which hides the inherited member; a single public property
        /// can satisfy both.
        /// </summary>
        new Color Color { get; set; }
        bool IsDirty { get; set; }
        IList<MetricValue> Values { get; set; }
    }
}
