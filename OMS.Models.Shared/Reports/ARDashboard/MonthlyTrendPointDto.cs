/*
 * Holds one monthly trend point: string M and decimals P, S, R and B, with D nullable.
 */
namespace OMS.Models.Shared.Reports.ARDashboard {
    public class MonthlyTrendPointDto {
        public string M { get; set; }

        public decimal P { get; set; }

        public decimal S { get; set; }

        public decimal R { get; set; }

        public decimal B { get; set; }

        public decimal? D { get; set; }
    }
}
