/*
 * Header texts for a QB item sync report: item name, description, type, update date, sync status
 * and a resync flag.
 */
namespace OMS.Shared.Common.Columns.Reports.QuickBooks
{
    public class QbItemReportColumns
    {
        public const string TableKey = "QbItemReportColumns";
        public const string ItemName = "Item Name";
        public const string ItemDescription = "Item Description";
        public const string ItemType = "Item Type";
        public const string UpdateDate = "Update Date";
        public const string SyncStatus = "Sync Status";
        public const string NeedReSync = "NeedReSync";
    }
}
