/*
 * Summed tax report figures. Each is a non-nullable decimal defaulting to 0, so an unset total
 * reads as zero.
 */
namespace OMS.Models.Shared.Reports.Tax
{
    public class TaxReportTotalsDto
    {
        public decimal TotalItemSales { get; set; }
        public decimal TotalReturns { get; set; }
        public decimal TotalDiscount { get; set; }
        public decimal TotalNetSales { get; set; }
        public decimal TotalTaxableSales { get; set; }
        public decimal TotalNonTaxable { get; set; }
        public decimal TotalTaxExemptSales { get; set; }
        public decimal TotalGiftCardSales { get; set; }
        public decimal TotalVoucherSales { get; set; }
        public decimal TotalTax { get; set; }
    }
}
