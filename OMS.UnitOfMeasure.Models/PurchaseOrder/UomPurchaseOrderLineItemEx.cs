/*
 * Purchase order line view: optional quantity, cost and weight, plus non-nullable in-stock
 * quantity and the quantity and total quantity on purchase orders, under one unit.
 */
namespace OMS.UnitOfMeasure.Models.PurchaseOrder
{
    public class UomPurchaseOrderLineItemEx : IUomPurchaseOrderLineItemEx
    {
        public long? UnitOfMeasureId { get; set; }

        public decimal? Qty { get; set; }

        public decimal? ItemCost { get; set; }

        public decimal InStock { get; set; }

        public decimal? Weight { get; set; }

        public decimal QuantityOnPurchaseOrders { get; set; }

        public decimal TotalQuantityOnPurchaseOrders { get; set; }
    }
}
