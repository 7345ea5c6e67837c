/*
 * The states a download item can be in, from NotConfigured through Terminated.
 */
namespace Common.Enums
{
    public enum DownloadItemState
    {
        NotConfigured,
        Configured,
        Merged,
        Downloading,
        Completed,
        Terminated
    }
}
