/*
 * Holds the column totals for the AP summary report. They match APSummaryReportDto's amount
 * fields, except OpenBalance, which has no total here.
 */
namespace OMS.Models.Shared.Reports.APSummary {
    public class APSummaryReportTotals {
        public decimal TotalCurrentAmount { get; set; }

        public decimal TotalBalance31 { get; set; }

        public decimal TotalBalance50 { get; set; }

        public decimal TotalBalance60 { get; set; }

        public decimal TotalBalance80 { get; set; }

        public decimal TotalBalance90 { get; set; }

        public decimal TotalBalanceOver90 { get; set; }

        public decimal Total { get; set; }
    }
}
