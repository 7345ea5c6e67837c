/*
 * Sends timing metrics to the analytics service as performance events whose properties map each
 * metric name to its power-of-two approximation. Track sends one metric under the event name
 * Performance. The nested page tracker is a fluent, stopwatch-based sequence: OpenPageStarted
 * starts timing, PageOpened and LoadingDataFinished record the two durations, and OpenPageFinished
 * reports them under a per-page event name and resets. One page tracker belongs to each
 * PerformanceTracker, so starting a new page discards the one in progress.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using Common.Analytics;
using Common.Infrastructure.Extensions;
using Common.Infrastructure.PerformanceMonitoring.Metrics;
using Common.Services;
using Xamarin.Forms;

namespace Common.Infrastructure.PerformanceMonitoring
{
    public class PerformanceTracker : IPerformanceTracker
    {
        public PerformanceTracker()
        {
            PageTracker = new PagePerformanceTracker(this);
            AnalyticsService = DependencyService.Get<AnalyticsService>();
        }

        public IPagePerformanceTracker PageTracker { get; }

        protected AnalyticsService AnalyticsService { get; }

        public void Track<TPerformanceMetric>(long value) where TPerformanceMetric : PerformanceMetric
        {
            // Activator needs a public parameterless constructor on the metric type.
            var metric = Activator.CreateInstance<TPerformanceMetric>();
            metric.Value = value;

            SendPerformanceEvent("Performance", new PerformanceMetric[] { metric });
        }

        private static void SendPageMetrics(string pageName, IList<PerformanceMetric> pageMetrics)
        {
            SendPerformanceEvent("PagePerformance_" + pageName, pageMetrics);
        }

        private static void SendPerformanceEvent(string name, IList<PerformanceMetric> metrics)
        {
            // ToDictionary throws if two metrics share a Name. Values are formatted with the
            // invariant culture, so the digits do not depend on the device locale.
            var performanceEvent = new PerformanceEvent
            {
                Name = name,
                Properties = metrics.ToDictionary(m => m.Name, m => m.ApproximateValue.ToString(CultureInfo.InvariantCulture))
            };

            AnalyticsService.TrackPerformanceEvent(performanceEvent);
        }

        internal class PagePerformanceTracker : IPagePerformanceTracker
        {
            private readonly PerformanceTracker _performanceTracker;

            private Stopwatch _stopwatch;
            private Type _pageViewModel;

            public long PageOpeningTime { get; private set; }

            public long DataLoadingTime { get; private set; }

            /// <summary>
            /// Tracking is active between OpenPageStarted and OpenPageFinished; outside that window
            /// every step method returns without recording.
            /// </summary>
            private bool PagePerformanceTrackingStarted => _pageViewModel != null;

            public PagePerformanceTracker(PerformanceTracker performanceTracker)
            {
                _performanceTracker = performanceTracker;
            }

            public IPagePerformanceTracker OpenPageStarted(Type pageViewModel)
            {
                _pageViewModel = pageViewModel;
                _stopwatch = Stopwatch.StartNew();
                return this;
            }

            public IPagePerformanceTracker PageOpened()
            {

                if (PagePerformanceTrackingStarted)
                {
                    PageOpeningTime = _stopwatch.ElapsedMilliseconds;
                    // Restarting here means data loading is measured from page opening when
                    // DataLoadingStarted is not called.
                    _stopwatch.Restart();
                }
                return this;
            }

            public IPagePerformanceTracker DataLoadingStarted()
            {
                if (PagePerformanceTrackingStarted)
                {
                    _stopwatch.Restart();
                }
                return this;
            }

            public IPagePerformanceTracker LoadingDataFinished()
            {
                if (PagePerformanceTrackingStarted)
                {
                    DataLoadingTime = _stopwatch.ElapsedMilliseconds;
                }
                return this;
            }

            public void OpenPageFinished()
            {
                if (PagePerformanceTrackingStarted)
                {
                    var pageName = _pageViewModel?.GetPageName();
                    // Falls back to UnnamedPage when GetPageName gives null or whitespace, so the
                    // event name becomes PagePerformance_UnnamedPage.
                    pageName = string.IsNullOrWhiteSpace(pageName) ? "UnnamedPage" : pageName;
                    var metrics = new PerformanceMetric[]
                    {
                    new PageOpeningMetric { Value = PageOpeningTime },
                    new DataLoadingMetric { Value = DataLoadingTime }
                    };

                    SendPageMetrics(pageName, metrics);

                    // Clearing the view model ends tracking. PageOpeningTime and DataLoadingTime
                    // keep their last values until the next recording.
                    _stopwatch = null;
                    _pageViewModel = null;
                }
            }
        }
    }
}
