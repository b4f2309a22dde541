/*
 * Identifies a shipment to cancel by tracking number and ship order id.
 */
namespace OMS.ECommerce.Models.EcommerceShippingSchedule;

public class ECommerceCancelShipmentModel
{
    public string TrackingNumber { get; set; }
    public long ShipOrderId { get; set; }
}
