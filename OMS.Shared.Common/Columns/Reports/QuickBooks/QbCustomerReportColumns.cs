/*
 * Header texts for a QB customer sync report: update date, name, open balance, sync status and a
 * resync flag.
 */
namespace OMS.Shared.Common.Columns.Reports.QuickBooks
{
    public class QbCustomerReportColumns
    {
        public const string TableKey = "QbCustomerReportColumns";
        public const string UpdateDate = "Update Date";
        public const string Name = "Name";
        public const string OpenBalance = "Open Balance";
        public const string SyncStatus = "Sync Status";
        public const string NeedReSync = "NeedReSync";
    }
}
