/*
 * Summary totals for the sales by store report: net sales, gift card and voucher sales, and an
 * overall total.
 */
namespace OMS.Models.Shared.Reports.Transaction;

public class SalesByStoreSummaryTotals
{
    public decimal TotalNetSales { get; set; }

    public decimal TotalGiftCardSales { get; set; }
    public decimal TotalVoucherSales { get; set; }
    public decimal Total { get; set; }
}
