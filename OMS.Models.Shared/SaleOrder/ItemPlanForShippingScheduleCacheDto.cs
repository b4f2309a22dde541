/*
 * Caches one sale order item's shipping-schedule plan, its current and original quantities, price,
 * and the user it belongs to.
 */
namespace OMS.Models.Shared.SaleOrder;

public class ItemPlanForShippingScheduleCacheDto
{
    public long SaleOrderId { get; set; }
    public long SaleOrderItemId { get; set; }
    public long? ItemId { get; set; }
    public decimal? PlanForShippingSchedule { get; set; }
    public decimal? QtyOnSaleOrder { get; set; }
    public decimal? OriginalQtyOnSaleOrder { get; set; }
    public decimal? ItemPrice { get; set; }
    public long? UserId { get; set; }
}
