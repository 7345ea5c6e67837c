/*
 * The outcome of restoring saved app state: fully restored, partially restored or not restored.
 */
namespace Common.Infrastructure.AppState
{
    public enum AppStateRestoreResult
    {
        FullyRestored,
        PartiallyRestored,
        NotRestored
    }
}
