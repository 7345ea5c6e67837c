/*
 * Gives the metrics notification screen stack: login, then the platform's home view model, then
 * metrics editing on top.
 */
using System;
using RealTime.ViewModels.EditMetrics;

namespace RealTime.Infrastructure.PushNotifications
{
    public class MetricsHandlingInfo : ImpactBaseHandlingInfo
    {
        public override Type[] ViewModels => new[]
        {
            typeof(RealTime.ViewModels.Login.LoginViewModel),
            HomeViewModel,
            typeof(EditMetricsViewModel)
        };
    }
}
