/*
 * Pairs a sale order line id with the quantity shipped for it.
 */
namespace OMS.Models.Shared.SaleOrder
{
    public class SaleOrderItemShippedQtyDto
    {
        public long SaleOrderItemId { get; set; }
        public decimal ShippedQty {get; set;}
    }
}
