/*
 * Flags with one bit each, so values combine; for example, Alert | Sound is 5.
 */
using System;

namespace Common.Infrastructure.Services.Interfaces
{
    [Flags]
    public enum NotificationType
    {
        None = 0,
        Alert = 1 << 0,
        Badge = 1 << 1,
        Sound = 1 << 2
    }
}
