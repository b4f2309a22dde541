/*
 * Syncer health states; SyncerRunning is 0 and so the default.
 */
namespace OMS.Shared.Common.Enums
{
    public enum SyncerStatus
    {
        SyncerRunning,
        SyncerNotResponding,
        SyncerStoppedByUser,
        QbNotResponding,
    }
}
