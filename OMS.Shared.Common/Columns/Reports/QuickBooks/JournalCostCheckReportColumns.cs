/*
 * Header texts for a journal cost check report, giving expected, actual and difference columns for
 * COGS, landed, labor and linked expense costs.
 */
namespace OMS.Shared.Common.Columns.Reports.QuickBooks
{
    public class JournalCostCheckReportColumns
    {
        public const string TableKey = "JournalCostCheckReportColumns";
        public const string DocumentType = "Document Type";
        public const string DocumentNumber = "Document #";
        /// <summary>
        /// The constant is DocumentDate, but the header reads only Date.
        /// </summary>
        public const string DocumentDate = "Date";
        public const string Status = "Status";
        public const string CogsExpected = "COGS Expected";
        public const string CogsActual = "COGS Actual";
        public const string CogsDiff = "COGS Diff";
        public const string LandedExpected = "Landed Expected";
        public const string LandedActual = "Landed Actual";
        public const string LandedDiff = "Landed Diff";
        public const string LaborExpected = "Labor Expected";
        public const string LaborActual = "Labor Actual";
        public const string LaborDiff = "Labor Diff";
        /// <summary>
        /// The LinkExp headers are abbreviated, so they do not match the constant names word for
        /// word.
        /// </summary>
        public const string LinkExpenseExpected = "LinkExp Expected";
        public const string LinkExpenseActual = "LinkExp Actual";
        public const string LinkExpenseDiff = "LinkExp Diff";
    }
}
