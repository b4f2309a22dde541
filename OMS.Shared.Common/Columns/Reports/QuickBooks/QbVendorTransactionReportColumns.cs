/*
 * Header texts for a QB vendor transaction sync report: document type, order and update dates,
 * order number, vendor, amount, sync status and one resync flag.
 */
namespace OMS.Shared.Common.Columns.Reports.QuickBooks
{
    public class QbVendorTransactionReportColumns
    {
        public const string TableKey = "QbVendorReportColumns";
        public const string OrderType = "Document Type";
        public const string OrderDate = "Order Date";
        public const string UpdateDate = "Update Date";
        public const string OrderNumber = "Order #";
        public const string Vendor = "Vendor";
        public const string Amount = "Amount";
        public const string SyncStatus = "Sync Status";
        public const string NeedReSync = "NeedReSync";
    }
}
