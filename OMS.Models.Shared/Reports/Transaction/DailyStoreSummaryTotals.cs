/*
 * Summary totals for the daily store report: sales, returns, discount, net sales, gift card and
 * voucher sales, and an overall total.
 */
namespace OMS.Models.Shared.Reports.Transaction;

public class DailyStoreSummaryTotals
{
    public decimal TotalSales { get; set; }

    public decimal TotalReturn { get; set; }

    public decimal TotalDiscount { get; set; }

    public decimal NetSales { get; set; }

    public decimal TotalGiftCardSales { get; set; }
    public decimal TotalVoucherSales { get; set; }

    public decimal Total { get; set; }
}
