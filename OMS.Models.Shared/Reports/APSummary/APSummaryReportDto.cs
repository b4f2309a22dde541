/*
 * Holds one row of the AP summary report: a display name, current amount, open balance, six
 * balance buckets named by day counts, and a stored total.
 */
using OMS.Models.Shared.Base;

namespace OMS.Models.Shared.Reports.APSummary {
    public class APSummaryReportDto : BaseDto {
        public string DisplayName { get; set; }

        public decimal CurrentAmount { get; set; }

        public decimal OpenBalance { get; set; }

        public decimal Balance31 { get; set; }

        public decimal Balance50 { get; set; }

        public decimal Balance60 { get; set; }

        public decimal Balance80 { get; set; }

        public decimal Balance90 { get; set; }

        public decimal BalanceOver90 { get; set; }

        public decimal Total { get; set; }
    }
}
