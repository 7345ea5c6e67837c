/*
 * Message bus contract: a typed Send by message name, plus per-subscriber Subscribe and
 * Unsubscribe keyed by message and argument type.
 */
using System;

namespace Common.Infrastructure.DataServices.Interfaces
{
    public interface IMessagingService
    {
        void Send<TArgs>(object sender, string message, TArgs args);

        void Subscribe<TArgs>(object subscriber, string message, Action<TArgs> callback);

        void Unsubscribe<TArgs>(object subscriber, string message);
    }
}
