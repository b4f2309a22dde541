/*
 * Input for raising a related order item's quantity from a pick order. It links a pick order item,
 * a ship order item, an item and an inventory location, and holds the increase as a
 * unit-of-measure quantity.
 */
using OMS.UnitOfMeasure.Models;

namespace OMS.Models.Shared.PickOrder;

public class IncreaseRelatedOrderItemByPickOrderModel
{
    public long PickOrderItemId { get; set; }

    public long ShipOrderItemId { get; set; }

    public long ItemId { get; set; }

    public long InventoryLocationId { get; set; }

    public UomQty IncreaseQty { get; set; }

    /// <summary>
    /// Separate flag that travels next to the quantity; nothing in this class links the two.
    /// </summary>
    public bool IncreaseRelation { get; set; }

    public long? WarehouseId { get; set; }
}
