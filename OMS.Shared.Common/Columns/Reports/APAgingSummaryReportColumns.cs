/*
 * Constant header texts for the AP aging summary columns, with a TableKey equal to the class name.
 * Because they are const, callers in other assemblies keep the old values until they are rebuilt.
 */
namespace OMS.Shared.Common.Columns.Reports
{
    public class APAgingSummaryReportColumns
    {
        public const string TableKey = "APAgingSummaryReportColumns";
        public const string Vendor = "Vendor";
        public const string OpenBalance = "Open Balance";
        public const string Current = "Current";
        /// <summary>
        /// Each bucket's range is in its text: Balance31 is the 1 to 30 day bucket. The other
        /// bucket names match the upper bound of their text; for example, Balance60 is 51 to 60.
        /// </summary>
        public const string Balance31 = "1 - 30 Days";
        public const string Balance50 = "31 - 50 Days";
        public const string Balance60 = "51 - 60 Days";
        public const string Balance80 = "61 - 80 Days";
        public const string Balance90 = "81 - 90 Days";
        public const string BalanceOver90 = "> 90 Days";
        public const string Total = "Total";
    }
}
