/*
 * Gives the screen stack for a default push notification: the login view model, then the
 * platform's home view model.
 */
using System;
using RealTime.ViewModels.Login;

namespace RealTime.Infrastructure.PushNotifications
{
    public class DefaultHandlingInfo : ImpactBaseHandlingInfo
    {
        public override Type[] ViewModels => new[]
        {
            typeof(LoginViewModel),
            HomeViewModel
        };
    }
}
