/*
 * Holds one day's total sales, total cost, COGS, landed cost and gross margin percentage.
 */
using OMS.Shared.Common.Attributes;

namespace OMS.Models.Shared.Reports.SaleOrder;

public class DailySalesOrdersReportDto
{
    /// <summary>
    /// The attribute exempts Date from UTC conversion.
    /// </summary>
    [SkipUtcConversion]
    public DateTime Date { get; set; }

    public decimal TotalSales { get; set; }

    public decimal TotalCost { get; set; }

    public decimal Cogs { get; set; }

    public decimal LandedCost { get; set; }

    public decimal GrossMarginPercent { get; set; }
}
