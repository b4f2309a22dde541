/*
 * Report-wide totals for the sales summary, as non-nullable decimals that default to 0.
 */
namespace OMS.Models.Shared.Reports.SalesSummary
{
    public class SalesSummaryTotalsDto
    {
        public decimal TotalSales { get; set; }
        public decimal TotalCogs { get; set; }
        public decimal TotalCost { get; set; }
        public decimal TotalLandedCost { get; set; }
        public decimal GrossMarginPercent { get; set; }
    }
}
