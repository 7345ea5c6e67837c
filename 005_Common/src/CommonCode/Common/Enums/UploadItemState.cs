/*
 * Upload item states. Unlike DownloadItemState, it has Failed and no Merged.
 */
namespace Common.Enums
{
    public enum UploadItemState
    {
        NotConfigured,
        Configured,
        Uploading,
        Completed,
        Terminated,
        Failed
    }
}
