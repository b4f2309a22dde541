/*
 * The same five headers as QbCustomerReportColumns, under a vendor table key.
 */
namespace OMS.Shared.Common.Columns.Reports.QuickBooks
{
    public class QbVendorReportColumns
    {
        public const string TableKey = "QbVendorReportColumns";
        public const string UpdateDate = "Update Date";
        public const string Name = "Name";
        public const string OpenBalance = "Open Balance";
        public const string SyncStatus = "Sync Status";
        public const string NeedReSync = "NeedReSync";
    }
}
