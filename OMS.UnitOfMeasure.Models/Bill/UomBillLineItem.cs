/*
 * Plain implementation of IUomBillLineItem; the allocated and shipped inventory quantities are
 * non-nullable decimals, so a new instance starts them at zero while the other values start null.
 */
namespace OMS.UnitOfMeasure.Models.Bill
{
    public class UomBillLineItem : IUomBillLineItem
    {
        public long? UnitOfMeasureId { get; set; }

        public decimal? ItemCost { get; set; }

        public decimal? InitialItemCost { get; set; }

        public decimal AllocatedInventoriesQty { get; set; }

        public decimal ShippedInventoriesQty { get; set; }

        public decimal? Qty { get; set; }
    }
}
