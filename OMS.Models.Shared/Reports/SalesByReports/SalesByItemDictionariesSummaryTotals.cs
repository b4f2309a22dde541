/*
 * Holds report-wide totals for the sales by item dictionary summary: sales, returns, discount,
 * total amount, COGS, cost, landed cost, gross margin with its percentage, pieces, and quantities
 * sold and returned.
 */
namespace OMS.Models.Shared.Reports.SalesByReports;

public class SalesByItemDictionariesSummaryTotals
{
    public decimal TotalSales { get; set; }

    public decimal TotalReturns { get; set; }

    public decimal DiscountTotal { get; set; }

    public decimal TotalAmount { get; set; }

    public decimal TotalCOGS { get; set; }

    public decimal TotalCost { get; set; }

    public decimal TotalLandedCost { get; set; }

    public decimal TotalGrossMargin { get; set; }

    public decimal TotalGrossMarginPercent { get; set; }

    public decimal TotalPieces { get; set; }

    public decimal TotalQtySold { get; set; }

    public decimal TotalQtyReturned { get; set; }
}
