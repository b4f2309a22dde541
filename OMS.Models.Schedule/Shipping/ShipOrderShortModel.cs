/*
 * Compact ship-order summary with ship order, source order, customer and warehouse identities.
 */
using OMS.Models.Shared.Base;
using OMS.Models.Shared.ShipOrder;

namespace OMS.Models.Schedule.Shipping;

public class ShipOrderShortModel : BaseDto
{
    public NameDto ShipOrder { get; set; }          // Id + Name
    public NameDto SourceOrder { get; set; }        // SaleOrder Id + Number
    public string CustomerName { get; set; }        // CustomerDisplayName

    /// <summary>
    /// Non-nullable, so an unset warehouse reads as 0.
    /// </summary>
    public long WarehouseId { get; set; }           // Warehouse Id
    public string WarehouseName { get; set; }
}
