/*
 * Caches one item's purchase planning: planned quantity, quantity already added to a purchase
 * order, cost, and a used flag.
 */
namespace OMS.Models.Shared.SaleOrder
{
    public class ItemPlanToPurchaseCacheDto
    {
        public long ItemId { get; set; } 
        public decimal? PlanToOrder { get; set; }
        public decimal? AddToPurchaseOrder { get; set; }
        public decimal? RemainingQty { get; set; }
        public decimal? Cost { get; set; }
        public bool Used { get; set; }
        public long? UserId { get; set; }

        /// <summary>
        /// A stored RemainingQty always wins. Otherwise the result is plan minus added, with null
        /// read as zero: 10 planned and 4 added gives 6. If both are null the result is 0, and it
        /// can be negative.
        /// </summary>
        public decimal? GetRemainingQty()
        {
            if (RemainingQty != null)
                return RemainingQty;
            return PlanToOrder.GetValueOrDefault() - AddToPurchaseOrder.GetValueOrDefault();
        }
    }
}
