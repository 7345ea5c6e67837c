/*
 * Read-only access to the server version as a System.Version.
 */
using System;

namespace Common.Infrastructure.Interfaces
{
    public interface IServerVersionProvider
    {
        Version ServerVersion { get; }
    }
}
