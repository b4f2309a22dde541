/*
 * A pallet on a pick line, with its quantity, location and lot.
 */
using OMS.Models.Shared.Base;

namespace OMS.Models.Shared.PickOrder.Params;

public class PickOrderItemPallet : NameDto
{
    public decimal? Qty { get; set; }

    public long? InventoryLocationId { get; set; }
    
    public string LotNumber { get; set; }
}
