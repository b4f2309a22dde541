/*
 * Header texts for a QB customer transaction sync report, with separate resync columns for OMS and
 * for QB.
 */
namespace OMS.Shared.Common.Columns.Reports.QuickBooks
{
    public class QbCustomerTransactionReportColumns
    {
        public const string TableKey = "QbCustomerTransactionReportColumns";
        /// <summary>
        /// OrderType is shown as Document Type.
        /// </summary>
        public const string OrderType = "Document Type";
        public const string OrderDate = "Order Date";
        public const string UpdateDate = "Update Date";
        public const string OrderNumber = "Order #";
        public const string Customer = "Customer";
        public const string Amount = "Amount";
        public const string SyncStatus = "Sync Status";
        public const string NeedReSync = "Need OMS ReSync";
        public const string QBNeedReSync = "Need QB ReSync";
    }
}
