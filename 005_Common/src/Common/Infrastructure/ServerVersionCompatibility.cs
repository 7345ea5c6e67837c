/*
 * Holds a minimal compatible server version that can be set only once and checks the provider's
 * current server version against it. Reading either property before the minimum is set throws
 * InvalidOperationException.
 */
using Common.Infrastructure.Interfaces;
using Core.Models;
using System;
using System.Globalization;
using Version = System.Version;

namespace Common.Infrastructure
{
    class ServerVersionCompatibility : IServerVersionCompatibility
    {
        private readonly IServerVersionProvider _serverVersionProvider;
        /// <summary>
        /// Null until MinimalCompatibleVersion is assigned; every public getter checks it first.
        /// </summary>
        private Version? _minCompatibleVersion;

        public ServerVersionCompatibility(IServerVersionProvider serverVersionProvider)
        {
            _serverVersionProvider = serverVersionProvider;
        }

        public bool IsCompatibleWithMinimal
        {
            get
            {
                CheckMinCompatibleVersionIsSet();
                // Compares the provider's version with the minimum through IsVersionCompatible;
                // the provider's value is read on each access, so later changes to it are seen.
                return _serverVersionProvider.ServerVersion.IsVersionCompatible(_minCompatibleVersion);
            }
        }
        public Version MinimalCompatibleVersion
        {
            get
            {
                CheckMinCompatibleVersionIsSet();
                return _minCompatibleVersion;
            }

            set
            {
                // A second assignment throws even when it gives the same value.
                if (_minCompatibleVersion != null)
                {
                    throw new InvalidOperationException(ExceptionResources.MinimalZenvaVoVersionAlreadySet);
                }
                _minCompatibleVersion = value;
            }
        }

        private bool IsCompatibleWith(Version version)
        {
            CheckMinCompatibleVersionIsSet();
            return _serverVersionProvider.ServerVersion.IsVersionCompatible(version);
        }

        private void CheckMinCompatibleVersionIsSet()
        {
            if (_minCompatibleVersion == null)
            {
                throw new InvalidOperationException(
                    string.Format(CultureInfo.InvariantCulture, ExceptionResources.SetMinZenvaVoVersionFirst, nameof(MinimalCompatibleVersion)));
            }
        }
    }
}
