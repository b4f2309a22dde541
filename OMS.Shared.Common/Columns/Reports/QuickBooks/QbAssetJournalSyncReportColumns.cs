/*
 * Header texts for a QB inventory asset journal sync report, with sync status, cost check, asset
 * amount, dates and error details.
 */
namespace OMS.Shared.Common.Columns.Reports.QuickBooks
{
    public class QbAssetJournalSyncReportColumns
    {
        public const string TableKey = "QbAssetJournalSyncReportColumns";
        /// <summary>
        /// DocumentType is shown as Journal Type here, unlike the document reports above it, which
        /// use Document Type.
        /// </summary>
        public const string DocumentType = "Journal Type";
        public const string DocumentNumber = "Document #";
        public const string DocumentDate = "Date";
        public const string SyncStatus = "Sync Status";
        public const string CostFlag = "Cost Check";
        public const string AssetAmount = "Inventory Asset";
        public const string QbId = "QB Id";
        public const string JournalUpdateDate = "Update Date";
        public const string LastSyncDate = "Last Sync";
        /// <summary>
        /// SyncExceptionReason and SyncException are separate columns, headed Reason and Sync
        /// Error.
        /// </summary>
        public const string SyncExceptionReason = "Reason";
        public const string SyncException = "Sync Error";
    }
}
