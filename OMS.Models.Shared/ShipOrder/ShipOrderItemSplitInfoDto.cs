using OMS.Shared.Common.Enums.ShipOrders;

namespace OMS.Models.Shared.ShipOrder;

/// <summary>
/// Split state of one line: its shipment, status and picked quantity.
/// </summary>
public class ShipOrderItemSplitInfoDto
{
    /// <summary>
    /// solet item Id
    /// </summary>
    public long? Id { get; set; }

    /// <summary>
    /// solet item's ship order id 
    /// </summary>
    public long? ShipOrderId { get; set; }

    /// <summary>
    /// solet item's ship order status
    /// </summary>
    public ShipOrderItemStatus Status { get; set; }

    public decimal PickedQty { get; set; }
}
