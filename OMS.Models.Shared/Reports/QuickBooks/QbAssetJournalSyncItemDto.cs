using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.JournalEntry;
using System;

namespace OMS.Models.Shared.Reports.QuickBooks
{
    /// <summary>
    /// Flat report DTO for the three QB journal types synced by AssetAccountSynchronizationService:
    /// Invoice, CustomerCredit, Adjustment.
    /// Columns:
    ///   SyncStatus — NotProcessed / InProgress / Error
    ///   CostFlag   — Cost = document has AvgCost &gt; 0; Exception = AvgCost is NULL/0; N/A for Adjustment
    ///   Resync     — Boolean (NeedReSync flag directly)
    /// </summary>
    public class QbAssetJournalSyncItemDto
    {
        /// <summary>
        /// One classified row per document; QbId stays null when the document was never synced.
        /// </summary>
        public long Id { get; set; }
        public BusinessObjectType EntityType { get; set; }
        public BusinessObjectType JournalType { get; set; }
        public BusinessObjectType ResyncEntityType { get; set; }
        public string DocumentType { get; set; }
        public string Number { get; set; }
        public DateTime? DocumentDate { get; set; }
        public string QbId { get; set; }
        public QbJournalSyncStatus SyncStatus { get; set; }
        public QbJournalCostFlag CostFlag { get; set; }
        public decimal AssetAmount { get; set; }
        /// <summary>
        /// Reuses BusinessObjectType to say which cost check report, if any, the row links to.
        /// </summary>
        public BusinessObjectType CostCheckReportAvailable { get; set; }
        public string SyncException { get; set; }
        public string SyncExceptionReason { get; set; }
        public DateTime? LastSyncDate { get; set; }
        public DateTime? JournalUpdateDate { get; set; }
        /// <summary>
        /// Total row count of the whole query, repeated on each row for paging.
        /// </summary>
        public long RowsCount { get; set; }
    }
}
