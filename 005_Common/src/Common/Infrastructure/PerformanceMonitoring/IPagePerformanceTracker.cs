/*
 * Fluent steps of measuring a page open: each step returns the tracker for chaining, and
 * OpenPageFinished ends the chain.
 */
using System;

namespace Common.Infrastructure.PerformanceMonitoring
{
    public interface IPagePerformanceTracker
    {
        IPagePerformanceTracker OpenPageStarted(Type pageViewModel);

        IPagePerformanceTracker PageOpened();

        IPagePerformanceTracker DataLoadingStarted();

        IPagePerformanceTracker LoadingDataFinished();

        void OpenPageFinished();
    }
}
