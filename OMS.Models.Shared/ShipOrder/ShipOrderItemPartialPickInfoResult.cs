/*
 * For one ship order item and its sale or transfer order item, lists the inventory locations left
 * unpicked.
 */
using OMS.Models.Shared.InventoryLocation;

namespace OMS.Models.Shared.ShipOrder;

public class ShipOrderItemPartialPickInfoResult
{
    public long ShipOrderItemId { get; set; }

    public long? SaleOrderItemId { get; set; }

    public long? TransferOrderItemId { get; set; }

    public IList<InventoryLocationQtyDto>? NotPickedLocationsInfo { get; set; }
}
