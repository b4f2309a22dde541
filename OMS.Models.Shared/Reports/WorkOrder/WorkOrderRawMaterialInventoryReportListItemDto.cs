/*
 * One row of the work order raw material inventory report: a work order and the item it produces,
 * one material it needs with required, allocated, in-stock and available quantities, the linked
 * order, customer and dates, and the stores involved. BOM and work order statuses are carried as
 * raw nullable ints rather than enums, and RowsCount is a plain int set on each row.
 */
namespace OMS.Models.Shared.Reports.WorkOrder;

public class WorkOrderRawMaterialInventoryReportListItemDto
{
    public string WorkOrderNumber { get; set; }
    public string ProducedItemName { get; set; }
    public decimal? WoOrderedQty { get; set; }
    public string WoUnitOfMeasureName { get; set; }
    public string MaterialItemName { get; set; }
    public string Description { get; set; }
    public decimal? RequiredQty { get; set; }
    public decimal? AllocatedQty { get; set; }
    public decimal? InStockQty { get; set; }
    public decimal? AvailableQty { get; set; }
    public string UnitOfMeasureName { get; set; }
    public int? BomStatus { get; set; }
    public int? WorkOrderStatus { get; set; }
    public string OrderNumber { get; set; }
    public string CustomerPo { get; set; }
    public string CustomerName { get; set; }
    public DateTime? DateRequest { get; set; }
    public DateTime? ShippingDate { get; set; }
    public string ProductionStore { get; set; }
    public string Store { get; set; }
    public int RowsCount { get; set; }
}
