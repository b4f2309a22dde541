using OMS.Models.Shared.Base;

namespace OMS.Models.Shared.Reports.Tax
{
    /// <summary>
    /// Tax report row that adds sales, returns, taxable, exempt, discount, gift card and voucher
    /// amounts to the name inherited from NameDto.
    /// </summary>
    public class TaxReportListItemDto : NameDto
    {
        /// <summary>
        /// All amounts are non-nullable and default to 0.
        /// </summary>
        public decimal ItemSalesAmount { get; set; }
        public decimal ReturnsAmount { get; set; }
        public decimal NetSalesAmount { get; set; }
        public decimal TaxableAmount { get; set; }
        public decimal NonTaxableAmount { get; set; }
        public decimal TaxAmount { get; set; }
        public decimal TaxExemptSales { get; set; }
        public decimal DiscountAmount { get; set; }
        public decimal GiftCardSales { get; set; }
        public decimal VoucherSales { get; set; }
        public decimal GiftCardsAfterDiscount { get; set; }
        public decimal VoucherSalesAfterDiscount { get; set; }
    }
}
