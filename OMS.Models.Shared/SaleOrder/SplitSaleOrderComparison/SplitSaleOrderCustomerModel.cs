/*
 * Gives one customer order setup: customer and PO number, optional payment term, ship date,
 * ship-to, zone and instruction ids, two flags and item lines. Items is not initialized and stays
 * null until set.
 */
namespace OMS.Models.Shared.SaleOrder.SplitSaleOrderComparison;

public class SplitSaleOrderCustomerModel
{
    public long CustomerId { get; set; }
    public string CustomerPoNumber { get; set; }
    public long? PaymentTermId { get; set; }
    public DateTime? ShipDate { get; set; }
    public long? ShipToId { get; set; }
    public long? ZoneId { get; set; }
    public long? ShippingInstructionId { get; set; }
    public bool ProcessDraftSaleOrdersAutomatically { get; set; }
    public bool UsePriceFromCustomerLevel { get; set; }
    public IList<SplitSaleOrderItemModel> Items { get; set; }
}
