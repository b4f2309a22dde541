/*
 * Aggregate figures for the customer transactions by item detail report: sold and returned
 * quantities, sales, returns, discount and tax, net amount, cost, COGS, landed cost, and gross
 * margin with its percentage. All are plain settable decimals; nothing here computes them.
 */
namespace OMS.Models.Shared.Reports.Transaction;

public class CustomerTransactionsByItemDetailReportTotalsDto
{
    public decimal SoldQty { get; set; }
    public decimal ReturnQty { get; set; }
    public decimal TotalSoldQty { get; set; }
    public decimal TotalSales { get; set; }
    public decimal TotalReturn { get; set; }
    public decimal TotalDiscount { get; set; }
    public decimal TotalTax { get; set; }
    public decimal TotalAmount { get; set; }
    public decimal TotalNetAmount { get; set; }
    public decimal TotalCost { get; set; }
    public decimal TotalCogs { get; set; }
    public decimal TotalLandedCost { get; set; }
    public decimal TotalGrossMargin { get; set; }
    public decimal GrossMarginPercent { get; set; }
}
