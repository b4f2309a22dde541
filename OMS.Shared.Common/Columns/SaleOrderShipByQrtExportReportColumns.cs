/*
 * Header texts for an export report that ties sale order lines to invoices, quantities to ship and
 * ship dates; unlike most column sets, it has no TableKey.
 */
namespace OMS.Shared.Common.Columns
{
    public class SaleOrderShipByQrtExportReportColumns
    {
        public const string SaleOrderNumber = "SO #";
        public const string InvoiceNumber = "Invoice #";
        public const string ItemName = "Item Name";
        public const string SaleOrderItemQty = "Sale Order Qty";
        public const string SaleOrderItemRowNumber = "Sale Order Row Number";
        public const string QtyToShip = "Qty to Ship";
        public const string DateShipped = "Date Shipped";
    }
}
