/*
 * Receipt line figures gathered under one unit of measure: the line's cost, its original, received
 * and returned quantities, amounts not yet received, and related assembly order, purchase order,
 * to-receive, received and scanned quantities. Every value is nullable, so a missing figure stays
 * null rather than zero.
 */
namespace OMS.UnitOfMeasure.Models.ItemReceipt
{
    public class UomItemReceiptLineItem : IUomItemReceiptLineItem
    {
        public long? UnitOfMeasureId { get; set; }

        public decimal? ItemCost { get; set; }

        public decimal? OriginalQty { get; set; }

        public decimal? ReceivedQty { get; set; }

        public decimal? ReturnQty { get; set; }

        public decimal? NotReceivedPORQty { get; set; }

        public decimal? NotReceivedToStockQty { get; set; }

        public decimal? AssemblyOrderQty { get; set; }

        public decimal? PurchaseOrderItemQty { get; set; }

        public decimal? PurchaseOrderItemReceivedQty { get; set; }

        public decimal? QtyToReceive { get; set; }

        public decimal? POReceivedQty { get; set; }

        public decimal? ScannedQty { get; set; }
    }
}
