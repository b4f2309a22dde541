/*
 * Request naming the shipping route order whose pickup is confirmed.
 */
namespace OMS.Models.Shared.RoutePickup;
public class ConfirmPickupModel
{
    public long ShippingRouteOrderId { get; set; }
}
