/*
 * Base for mapping a notification to a view-model chain, with optional state built from the
 * notification's data.
 */
using System;
using System.Collections.Generic;

namespace Common.Infrastructure.PushNotifications
{
    public abstract class BaseHandlingInfo
    {
        public abstract Type[] ViewModels { get; }

        public virtual object BuildPageState(Dictionary<string, string> pushNotificationData)
        {
            return null;
        }
    }
}
