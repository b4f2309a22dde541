/*
 * Holds report-wide sums of sales, COGS, landed cost and total cost, plus one gross margin
 * percentage.
 */
namespace OMS.Models.Shared.Reports.SaleOrder;

public class DailySalesOrdersReportTotals
{
    public decimal TotalSales { get; set; }
    public decimal TotalCogs { get; set; }
    public decimal TotalLandedCost { get; set; }
    public decimal TotalCost { get; set; }
    public decimal GrossMarginPercent { get; set; }
        
}
