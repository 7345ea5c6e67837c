/*
 * Receives notice that a location has been set.
 */
namespace Common.Infrastructure.Interfaces
{
    public interface IAppSettingsManager
    {
        void LocationIsSet();
    }
}
