/*
 * Header texts for a QB chart of accounts sync report.
 */
namespace OMS.Shared.Common.Columns.Reports.QuickBooks
{
    public class QbChartOfAccountReportColumns
    {
        public const string TableKey = "QbChartOfAccountReportColumns";
        public const string Name = "Name";
        public const string Type = "Type";
        public const string UpdateDate = "Update Date";
        public const string SyncStatus = "Sync Status";
        /// <summary>
        /// The NeedReSync header is written without spaces, matching the constant name.
        /// </summary>
        public const string NeedReSync = "NeedReSync";
    }
}
