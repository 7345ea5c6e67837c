/*
 * Holds one home metric's id, order, titles, color, dirty flag and values. New instances start
 * dirty and can be copied shallowly.
 */
using System;
using System.Collections.Generic;
using Core.Extensions;
using RealTime.Infrastructure.Metrics;
using Common.UI.CustomControls.ColorPicker.Abstract;
using Xamarin.Forms;

namespace RealTime.ViewModels.Home
{
    public class HomeMetricModel : IPresenterDest, ICloneable, IColorSelectableModel
    {
        public HomeMetricModel()
        {
            IsDirty = true;
        }
        
        public int MetricId { get; set; }

        public int OrderNumber { get; set; }

        public string Title { get; set; }

        public string Subtitle { get; set; }

        public Color Color { get; set; }

        public bool IsDirty { get; set; }

        public IList<MetricValue> Values { get; set; }

        /// <summary>
        /// MemberwiseClone is shallow: the copy shares the same Values list, so a change to its
        /// items shows in both.
        /// </summary>
        public object Clone() => MemberwiseClone();
    }
}
