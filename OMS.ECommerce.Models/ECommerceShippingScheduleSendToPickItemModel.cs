/*
 * Carries one shipment line that is being sent to pick: ship and sale order ids and numbers,
 * quantity, rate, recipient, warehouse, ship date, weights, carrier and service choices, and the
 * UPS and FedEx payment accounts.
 */
namespace OMS.ECommerce.Models;

public class ECommerceShippingScheduleSendToPickItemModel
{
    public long ShipOrderId { get; set; }

    public string? ShipOrderNumber { get; set; }

    public long SaleOrderId { get; set; }

    public string? SaleOrderNumber { get; set; }

    public decimal? Qty { get; set; }

    public decimal Rate { get; set; }

    public string? ToFullName { get; set; }

    public long WarehouseId { get; set; }

    public DateTime? ShipDate { get; set; }

    public decimal? Weight { get; set; }

    public long CustomerId { get; set; }
    
    public string? CustomerName { get; set; }

    public long? CarrierId { get; set; }

    public long? ServiceTypeId { get; set; }

    public int ServiceTypeOption { get; set; }
    
    public long? ShippingTypeId { get; set; }
    
    public decimal? TotalOrderWeight { get; set; }
    public string? UPSPaymentAccount { get; set; }
    
    public string? FedexPaymentAccount { get; set; }
    
    #region Overrides of Object

    /// <inheritdoc />
    public override string ToString()
    {
        // Lists and logs show the item by its sale order number.
        return SaleOrderNumber!;
    }

    #endregion
}
