// ReSharper disable InconsistentNaming
using Common.DB.Models;

namespace Common.DB.Interfaces
{
    /// <summary>
    /// Persists local user records: the last remembered and last logged-in users, login and its
    /// revert, and updates to location, name and user id.
    /// </summary>
    public interface IUserDBService
    {
        UserDBModel GetLastRememberedUser();

        UserDBModel GetLastLoggedInUser();

        void Login(string userName, bool rememberMe, long locationId);

        void RevertLogin();

        void Update(long locationId, string fullName, long userId);

        void ClearLastRememberUserFlag();
    }
}
