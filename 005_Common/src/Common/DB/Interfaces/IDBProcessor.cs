namespace Common.DB.Interfaces
{
    /// <summary>
    /// Implementations create and clear the data tables on the local host.
    /// </summary>
    public interface IDBProcessor
    {
        /// <summary>
        /// Create all tables for storing data [on local host]
        /// </summary>
        void CreateStorage();

        /// <summary>
        /// Clear all tables [on local host]
        /// </summary>
        void ClearStorage(bool withUsers);
    }
}
