/*
 * Reachability result. ApiService treats any value other than Online, including Redirect, as
 * missing network.
 */
namespace Common.Enums
{
    public enum NetworkStatus
    {
        Offline,
        Online,
        Redirect
    }
}
