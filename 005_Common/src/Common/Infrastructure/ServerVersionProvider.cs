/*
 * Exposes the current server version stored in BaseAppSettings.Instance; Initialize writes it
 * there, so every reader of that setting shares one value.
 */
using Common.Infrastructure.AppState;
using Common.Infrastructure.Interfaces;
using Core.Models;
using System;
using Version = System.Version;

namespace Common.Infrastructure
{
    class ServerVersionProvider : IServerVersionProvider, IServerVersionInitializer
    {
        public Version ServerVersion
        {
            get => BaseAppSettings.Instance.ZenvaVoCurrentVersion;
            private set => BaseAppSettings.Instance.ZenvaVoCurrentVersion = value;
        }

        public void Initialize(Version serverVersion)
        {
            ServerVersion = serverVersion;
        }
    }
}
