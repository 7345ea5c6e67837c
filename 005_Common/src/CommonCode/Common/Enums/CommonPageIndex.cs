/*
 * Identifiers for the shared pages: login, host name, the two location selection pages, release
 * notes and home.
 */
namespace Common.Enums
{
    public enum CommonPageIndex
    {
        Login,
        HostName,
        SelectLocationAfterLogin,
        SelectLocation,
        ReleaseNotes,
        Home
    }
}
