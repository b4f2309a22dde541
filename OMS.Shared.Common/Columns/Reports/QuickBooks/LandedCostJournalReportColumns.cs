/*
 * Header texts for a landed cost journal report: document identity, status, expected, actual and
 * difference amounts, QB id and reason.
 */
namespace OMS.Shared.Common.Columns.Reports.QuickBooks
{
    public class LandedCostJournalReportColumns
    {
        public const string TableKey = "LandedCostJournalReportColumns";
        public const string DocumentType = "Document Type";
        public const string DocumentNumber = "Document #";
        public const string DocumentDate = "Date";
        public const string Status = "Status";
        /// <summary>
        /// The headers keep the Landed prefix that the constant names drop.
        /// </summary>
        public const string Expected = "Landed Expected";
        public const string Actual = "Landed Actual";
        public const string Diff = "Landed Diff";
        public const string QbId = "QB Id";
        public const string Reason = "Reason";
    }
}
