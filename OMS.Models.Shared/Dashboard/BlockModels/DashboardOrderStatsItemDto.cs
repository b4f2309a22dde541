/*
 * One row of order statistics for a status at a given level, with count, amount, COGS, landed and
 * total cost, and gross margin as an amount and a percent. It also has a total-row flag and the
 * sales order filter parameters tied to the row.
 */
namespace OMS.Models.Shared.Dashboard.BlockModels;

public class DashboardOrderStatsItemDto
{
    public string Status { get; set; }
    public int Level { get; set; }

    public int Count { get; set; }
    public decimal TotalAmount { get; set; }
    public decimal Cogs { get; set; }
    public decimal LandedCost { get; set; }
    public decimal TotalCost { get; set; }
    public decimal GrossMargin { get; set; }
    public decimal GrossMarginPercent { get; set; }

    public bool IsTotal { get; set; }
    public DashboardSalesOrderParamsInfo Params { get; set; }
}
