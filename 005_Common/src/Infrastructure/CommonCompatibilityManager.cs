/*
 * Reports whether the server supports the mobile application by forwarding the injected
 * version-compatibility object's minimal-compatibility flag, which is read again on each access.
 */
using Common.Infrastructure.Interfaces;

namespace Common.Infrastructure
{
    internal class CommonCompatibilityManager : ICommonCompatibilityManager
    {
        private readonly IServerVersionCompatibility _serverVersionCompatibility;

        public CommonCompatibilityManager(IServerVersionCompatibility serverVersionCompatibility)
        {
            _serverVersionCompatibility = serverVersionCompatibility;
        }
        public bool ServerSupportsMobileApplication => _serverVersionCompatibility.IsCompatibleWithMinimal;
    }
}
