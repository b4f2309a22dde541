/*
 * Holds the table key and column label constants for the invoice list. Each label is its own
 * constant, so renaming a field leaves its text unchanged. Changing a text value changes what
 * every caller compares against once those callers are rebuilt.
 */
namespace OMS.Shared.Common.Columns
{
    public static class InvoiceListColumns
    {

        public const string TableKey = "Invoices";

        public const string CustomerName = "Customer Name";
        public const string Store = "Store";
        public const string InvoiceNumber = "Invoice #";
        public const string CreateDate = "Create Date";
        public const string CustomerPoNumber = "Customer PO #";
        public const string SalesOrderNumber = "Sales Order #";
        public const string ItemReceiptNumber = "Item Receipt #";
        public const string InvoiceDate = "Invoice Date";
        public const string RequestedShipDate = "Requested Ship Date";
        public const string DateShipped = "Date Shipped";
        public const string ShippingAddress = "Shipping Address";
        public const string BillingAddress = "Billing Address";
        public const string Tax = "Tax";
        public const string DueDate = "Due Date";
        public const string Terms = "Terms";
        public const string InvoiceStatus = "Invoice Status";
        /// <summary>
        /// InvoiceStatus and OrderStatus are two separate status labels with different text.
        /// </summary>
        public const string OrderStatus = "Order Status";
        public const string OriginalAmount = "Original Amount";
        public const string TaxAmount = "Tax Amount";
        public const string Payment = "Payment";
        public const string OpenBalance = "Open Balance";
        public const string SaleOrderAmount = "Sale Order Amount";
        /// <summary>
        /// This text uses a lowercase "to ship", while SaleOrderListColumns uses "Balance to Ship".
        /// A case-sensitive comparison treats the two as different.
        /// </summary>
        public const string BalanceToShip = "Balance to ship";
        public const string ShippedAndInvoiced = "Shipped & Invoiced";
        public const string Aging = "Aging";
        public const string Brand = "Brand";
        public const string Category = "Category";
        public const string UnreadCommunications = "Unread Communications";
    }
}
