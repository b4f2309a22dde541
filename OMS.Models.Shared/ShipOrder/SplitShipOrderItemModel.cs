/*
 * Holds the input for splitting a ship order item by quantity, with optional ship dates,
 * warehouse, ship order, weight and shipping zone.
 */
namespace OMS.Models.Shared.ShipOrder;

public class SplitShipOrderItemModel
{
    public long? ShipOrderItemId { get; set; }

    public decimal SplitQty { get; set; }

    public DateTime? ActualShipDate { get; set; }

    public DateTime? SplitShipmentDate { get; set; }

    public long? WarehouseId { get; set; }

    public long? ShipOrderId { get; set; }

    public decimal? SplitWeight { get; set; }

    public long? ShippingZoneId { get; set; }
}
