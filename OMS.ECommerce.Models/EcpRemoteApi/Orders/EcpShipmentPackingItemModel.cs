/*
 * Identifies one packed line by product, order item or line number, together with its quantity.
 */
namespace OMS.ECommerce.Models.EcpRemoteApi.Orders;

public class EcpShipmentPackingItemModel
{
    public long? ProductId { get; set; }

    public long? OrderItemId { get; set; }

    public string? LineNumber { get; set; }

    public decimal Qty { get; set; }
}
