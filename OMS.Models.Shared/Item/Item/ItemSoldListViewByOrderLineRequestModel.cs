namespace OMS.Models.Shared.Item.Item;

/// <summary>
/// Request for the Excel report of an item's sold list by order line, in the given unit and
/// warehouse (all warehouses when null).
/// </summary>
public class ItemSoldListViewByOrderLineRequestModel
{
    public string ItemId { get; set; }

    public long? UnitOfMeasureId { get; set; }

    public long? WarehouseId { get; set; }
}
