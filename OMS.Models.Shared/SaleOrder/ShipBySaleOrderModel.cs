/*
 * Adds one boolean, ForceShipHoldOrder, to the inherited id; it defaults to false.
 */
using OMS.Models.Shared.Base;

namespace OMS.Models.Shared.SaleOrder;

public class ShipBySaleOrderModel : IdModel
{
    public bool ForceShipHoldOrder { get; set; }
}
