/*
 * Holds the product and quantity of one item packed in a shipment package. Qty is a decimal, so it
 * can hold fractional amounts.
 */
namespace OMS.ECommerce.Models.EcpRemoteApi.Orders.Shipment
{
    public class EcpShipmentPackageItemParameterDto
    {
        public long ProductId { get; set; }
        public decimal Qty { get; set; }
    }
}
