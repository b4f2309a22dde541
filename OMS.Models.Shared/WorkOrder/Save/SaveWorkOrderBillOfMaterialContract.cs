/*
 * One bill-of-material line of a work order being saved. It holds the component item and its type,
 * the unit and quantities, and the production flow it belongs to by id and name. It also holds the
 * allocation type, status, total cost and whether the line appears on the pick order.
 */
using OMS.Models.Shared.Base;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.Item;
using OMS.Shared.Common.Enums.WorkOrder;

namespace OMS.Models.Shared.WorkOrder.Save;

public class SaveWorkOrderBillOfMaterialContract : BaseDto
{
    public long? ItemId { get; set; }
    public ItemType? ItemType { get; set; }
    public long? UnitOfMeasureId { get; set; }
    public decimal? Qty { get; set; }
    public decimal? UnitsPerQty { get; set; }
    public decimal? OriginalQty { get; set; }
    public long? WorkOrderProductionFlowId { get; set; }
    public string WorkOrderProductionFlowName { get; set; }
    public AllocationType AllocationType { get; set; }
    public WorkOrderBillOfMaterialStatus Status { get; set; }
    public decimal? TotalCost { get; set; }
    public bool ShowOnPickOrder { get; set; }
}
