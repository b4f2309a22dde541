/*
 * One item row for stock suggestions, tied to a destination warehouse, with item data, available
 * quantity, optional safety stock and unit of measure.
 */
using OMS.Models.Shared.Item.SellingItem;
using OMS.Shared.Common.Enums.Item;

namespace OMS.Domain.Models.PurchaseOrders;

public class SuggestStockItemModel
{
    public long? ItemId { get; set; }
    public SellingItemModel Item { get; set; }
    public string ItemName { get; set; }
    public ItemType ItemType { get; set; }
    public string? ItemDescription { get; set; }
    public string? ItemDepartment { get; set; }
    public decimal AvailableQty { get; set; }
    /// <summary>
    /// SafetyStock is nullable while AvailableQty is not, so a missing safety stock reads as null
    /// rather than zero.
    /// </summary>
    public decimal? SafetyStock { get; set; }

    public long? UnitOfMeasureSetMeasureId { get; set; }
    public string? UnitOfMeasureAbbreviation { get; set; }

    public long ToWarehouseId { get; set; }
    public string? ToWarehouseName { get; set; }
}
