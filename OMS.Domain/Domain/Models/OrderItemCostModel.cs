/*
 * Pairs an optional order item identifier with its item cost.
 */
namespace OMS.Domain.Models
{
    public class OrderItemCostModel
    {
        public long? OrderItemId { get; set; }

        public decimal ItemCost { get; set; }
    }
}
