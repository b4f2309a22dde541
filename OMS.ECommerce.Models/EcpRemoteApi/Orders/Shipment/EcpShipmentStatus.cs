/*
 * Shipment status codes 0 to 2: not ready, ready, shipped.
 */
namespace OMS.ECommerce.Models.EcpRemoteApi.Orders.Shipment
{
    public enum EcpShipmentStatus
    {
        NotReadyToShip = 0,
        ReadyToShip = 1,
        Shipped = 2
    }
}
