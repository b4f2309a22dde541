/*
 * Describes one shipment of an order: fulfillment date, carrier, shipping method, tracking number,
 * cost and packed lines.
 */
using OMS.Shared.Common.Enums;

namespace OMS.ECommerce.Models.EcpRemoteApi.Orders;

public class EcpShippingPackingModel
{
    /// <summary>
    /// Newtonsoft.Json skips this id, so it stays local and never appears in JSON.
    /// </summary>
    [Newtonsoft.Json.JsonIgnore]
    public string? MerchantFulfillmentId { get; set; }

    public DateTime FulfillmentDate { get; set; }

    public string? CarrierCode { get; set; }

    public string? CarrierName { get; set; }

    public string? ShippingMethod { get; set; }

    public string? TrackingNumber { get; set; }

    public decimal? ShippingCost { get; set; }

    public CarrierType CarrierType { get; set; }

    public IList<EcpShipmentPackingItemModel>? Items { get; set; }
}
