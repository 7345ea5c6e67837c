namespace Common.Infrastructure.DataServices.Interfaces
{
    public interface IAppVersionService
    {
        /// <summary>
        /// Gets a value indicating whether this instance is new install.
        /// </summary>
        /// <value><c>true</c> if this instance is new install; otherwise, <c>false</c>.</value>
        bool IsNewInstall { get; }

        /// <summary>
        /// Gets a value indicating whether this instance is update.
        /// </summary>
        /// <value><c>true</c> if this instance is update; otherwise, <c>false</c>.</value>
        bool IsUpdatedApp { get; }

        /// <summary>
        /// Updates the current version.
        /// </summary>
        void UpdateCurrentVersion();
    }
}
