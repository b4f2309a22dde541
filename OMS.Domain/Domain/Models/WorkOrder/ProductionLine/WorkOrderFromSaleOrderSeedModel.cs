/*
 * Starting data for a work order made from a sale order line: the line id, item, quantity and
 * allocation warehouse.
 */
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Item.SellingItem;

namespace OMS.Domain.Models.WorkOrder.ProductionLine;

public sealed class WorkOrderFromSaleOrderSeedModel
{
    public long SaleOrderItemId { get; set; }
    public SellingItemModel Item { get; set; }
    public decimal? Qty { get; set; }
    public NameDto AllocationWarehouse { get; set; }
}
