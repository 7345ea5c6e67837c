/*
 * Tells whether the server supports the mobile application.
 */
namespace Common.Infrastructure.Interfaces
{
    public interface ICommonCompatibilityManager
    {
        bool ServerSupportsMobileApplication { get; }
    }
}
