/*
 * Header texts for a QB order sync report: object type, number, document date, amount, sync type
 * and status, update date, QB ID and exception.
 */
namespace OMS.Shared.Common.Columns.Reports.QuickBooks
{
    public class SyncOrdersReportColumns
    {
        public const string TableKey = "SyncOrdersReportColumns";
        public const string BusinessObjectType = "Type";
        public const string Number = "Number";
        public const string DocumentDate = "Document Date";
        public const string Amount = "Amount";
        public const string SyncType = "Sync Type";
        public const string SyncStatus = "Sync Status";
        public const string UpdateDate = "Update Date";
        public const string QBId = "QB ID";
        public const string Exception = "Exception";


    }
}
