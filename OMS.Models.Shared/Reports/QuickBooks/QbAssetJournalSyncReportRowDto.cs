using System;

namespace OMS.Models.Shared.Reports.QuickBooks
{
    /// <summary>
    /// Raw per-record data returned by AssetAccountSynchronization_sp_GetSyncEntityReports.
    /// Carries every database value needed to evaluate synchronization state.
    /// The service layer (manager) classifies each row into a QbAssetJournalSyncItemDto DTO:
    ///   SyncStatus via the 5-level QbSyncStatusEngine (Pending / AwaitingSync / InSync / OutOfSync / SyncError),
    ///   Amount matching on SUM(JournalDebitLines.Amount), logical-flag suppression on OutOfSync / SyncError,
    ///   and InProgress / NotProcessed passthrough when the row was never pulled from QB.
    /// </summary>
    public class QbAssetJournalSyncReportRowDto
    {
        public long Id { get; set; }
        /// <summary>
        /// Raw int from the stored procedure; mapped to BusinessObjectType when classified.
        /// </summary>
        public int EntityType { get; set; }
        public string DocumentType { get; set; }
        public string Number { get; set; }
        public DateTime? DocumentDate { get; set; }
        /// <summary>
        /// Compared against the sum of journal debit lines to decide whether the row is in sync.
        /// </summary>
        public decimal AssetAmount { get; set; }
        public DateTime? JournalUpdateDate { get; set; }
        /// <summary>
        /// Rows with this false are not put through the sync status classification.
        /// </summary>
        public bool IsSyncEligible { get; set; }
    }
}
