/*
 * Per-material summary row for raw material inventory: total required and allocated quantities,
 * unit, optional on-hand quantity, a work order count and a RowsCount.
 */
namespace OMS.Models.Shared.Reports.WorkOrder;

public class WorkOrderRawMaterialInventorySummaryReportListItemDto
{
    public string MaterialItemName { get; set; }
    public decimal TotalRequiredQty { get; set; }
    public decimal TotalAllocatedQty { get; set; }
    public string UnitOfMeasureName { get; set; }
    public decimal? OnHandQty { get; set; }
    public int WorkOrderCount { get; set; }
    public int RowsCount { get; set; }
}
