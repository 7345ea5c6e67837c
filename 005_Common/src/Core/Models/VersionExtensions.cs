namespace Core.Models
{
    public static class VersionExtensions
    {
        /// <summary>
        ///  True when the server version is known and not older than the minimal one.
        /// </summary>
        public static bool IsVersionCompatible(this System.Version serverVersion, System.Version minimalVersion)
        {
            return serverVersion != null && minimalVersion != null && serverVersion >= minimalVersion;
        }
    }
}
