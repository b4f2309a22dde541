namespace OMS.Shared.Common.Enums
{
    /// <summary>
    /// SyncerRunning is zero, so an unset status reads as running.
    /// </summary>
    public enum SyncerStatus
    {
        SyncerRunning,
        SyncerNotResponding,
        SyncerStoppedByUser,
        QbNotResponding,

        // Read by the code under another name: a running syncer keeps the data synchronized.
        Synchronized = SyncerRunning
    }
}
