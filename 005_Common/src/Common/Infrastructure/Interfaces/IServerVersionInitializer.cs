/*
 * Receives the server Version to initialize from.
 */
using System;

namespace Common.Infrastructure.Interfaces
{
    public interface IServerVersionInitializer
    {
        void Initialize(Version serverVersion);
    }
}
