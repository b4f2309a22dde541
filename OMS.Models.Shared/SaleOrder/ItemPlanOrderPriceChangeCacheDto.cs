/*
 * Records a price change for a sale order item and its date.
 */
using System;

namespace OMS.Models.Shared.SaleOrder;

public class ItemPlanOrderPriceChangeCacheDto
{
    public long SaleOrderItemId { get; set; }
    public decimal Price { get; set; }
    public DateTime Date { get; set; }
}
