/*
 * Names a ship order item, a pallet and a quantity for splitting the item's inventories by pallet.
 */
namespace OMS.Models.Shared.ShipOrder;

public class SplitShipOrderItemInventoriesByPalletParam
{
    public long ShipOrderItemId { get; set; }

    public long PalletId { get; set; }

    public decimal Qty { get; set; }
}
