/*
 * Constant header texts for the AR aging summary: the same day buckets as the AP aging set, plus
 * customer, phone and two rep columns, under a TableKey equal to the class name.
 */
namespace OMS.Shared.Common.Columns.Reports
{
    public class ARAgingSummaryReportColumns
    {
        public const string TableKey = "ARAgingSummaryReportColumns";
        public const string Customer = "Customer";
        public const string Phone = "Phone";
        public const string SalesRep = "Rep";
        public const string AltRep = "Alternative Rep";
        public const string OpenBalance = "Open Balance";
        /// <summary>
        /// CurrentAmount has the same "Current" text as Current in the AP set. As there, Balance31
        /// holds "1 - 30 Days" and Balance50 holds "31 - 50 Days".
        /// </summary>
        public const string CurrentAmount = "Current";
        public const string Balance31 = "1 - 30 Days";
        public const string Balance50 = "31 - 50 Days";
        public const string Balance60 = "51 - 60 Days";
        public const string Balance80 = "61 - 80 Days";
        public const string Balance90 = "81 - 90 Days";
        public const string BalanceOver90 = "> 90 Days";
        public const string Total = "Total";
    }
}
