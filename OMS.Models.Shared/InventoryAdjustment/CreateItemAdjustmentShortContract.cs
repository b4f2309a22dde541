/*
 * Holds what is needed to create one item's inventory adjustment: date, item, quantity, optional
 * case breakdown, location, unit of measure, warehouse, cost, sync choice, who added it, and
 * linked count order item ids. The same object can be passed as a warehouse-bearing contract or as
 * a unit-of-measured order item.
 */
using OMS.Models.Shared.Warehouse;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.Item;
using OMS.UnitOfMeasure.Models;

namespace OMS.Models.Shared.InventoryAdjustment;

public class CreateItemAdjustmentShortContract : IContainsWarehouseContract, IUnitOfMeasuredOrderItem
{
    /// <summary>
    /// Maps the interface's nullable item id onto the non-null ItemId, so setting null through the
    /// interface stores 0.
    /// </summary>
    long? IUnitOfMeasuredOrderItem.ItemId
    {
        get => ItemId;
        set => ItemId = value.GetValueOrDefault();
    }

    public DateTime? AdjustmentDate { get; set; }

    public long ItemId { get; set; }

    public decimal Qty { get; set; }

    public decimal? UnitPerCase { get; set; }

    public decimal? NumberOfCases { get; set; }

    public long LocationId { get; set; }

    public long? UnitOfMeasureId { get; set; }

    public long? WarehouseId { get; set; }

    public decimal? Cost { get; set; }

    public SyncAdjustmentQBType? SyncAdjustmentQBType { get; set; }

    public long? AddedById { get; set; }

    public string OrderName { get; set; }

    public BusinessObjectType AddedByType { get; set; }

    public string AddedByPanel { get; set; }

    public IList<long> InventoryCountOrderItemIds { get; set; }
}
