/*
 * Inventory adjustment figures under one unit: stock quantities (total in stock, on hand, new,
 * allocated) and values (original value, original average cost, item cost). Every figure is a
 * non-nullable decimal, so an unset one reads as zero rather than null.
 */
namespace OMS.UnitOfMeasure.Models.InventoryAdjustment
{
    public class UomInventoryAdjustmentModel : IUomInventoryAdjustmentWithCost
    {
        public decimal TotalQtyInStock { get; set; }

        public decimal QtyOnHand { get; set; }

        public decimal NewQty { get; set; }

        public decimal Allocated { get; set; }

        public decimal OriginalValue { get; set; }

        public decimal OriginalAvarageItemCost { get; set; }

        public decimal ItemCost { get; set; }

        public long? UnitOfMeasureId { get; set; }
    }
}
