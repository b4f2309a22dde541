namespace OMS.Models.Shared.Deposit
{
    /// <summary>
    /// Answer of a batch re-sync: the errors of the entities that failed to sync, empty when all synced.
    /// </summary>
    public class ReSyncBatchResultDto
    {
        public string FailedSyncErrors { get; set; }
    }
}
