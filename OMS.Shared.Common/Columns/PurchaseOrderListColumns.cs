/*
 * Holds constants for the purchase order list table: a "PurchaseOrders" key and one label per
 * column. Each is compiled into its callers as literal text.
 */
namespace OMS.Shared.Common.Columns
{
    public static class PurchaseOrderListColumns
    {

        public const string TableKey = "PurchaseOrders";

        public const string PoNumber = "PO #";
        public const string SltNumber = "SLT #";
        public const string PoDate = "PO Date";
        public const string ExpectDate = "Expect Date";
        public const string CancelDate = "Cancel Date";
        public const string Vendor = "Vendor";
        public const string VendorPoNumber = "Vendor PO #";
        public const string Amount = "Amount";
        public const string Payment = "Payment";
        public const string OpenBalance = "Open Balance";
        public const string SuggestPayment = "Suggest Payment";
        public const string PoStatus = "PO Status";
        public const string ReceiptStatus = "Receipt Status";
        public const string QtyOrdered = "Qty Ordered";
        public const string ReceivedAmount = "Received Amount";
        /// <summary>
        /// Note is stored as "Memo", the same text as SaleOrderListColumns.Note.
        /// </summary>
        public const string Note = "Memo";
        public const string Customer = "Customer";
        public const string HoldOnReason = "Hold on Reason";
        public const string ShippingAddress = "Shipping Address";
        /// <summary>
        /// Order here holds "Sales Order #", while the field of the same name in
        /// SaleOrderListColumns holds "Purchase Order #". Sharing a field name does not mean
        /// sharing text.
        /// </summary>
        public const string Order = "Sales Order #";
        public const string Store = "Store";
        public const string Brand = "Brand";
        public const string Category = "Category";
        /// <summary>
        /// UserName is labelled just "User".
        /// </summary>
        public const string UserName = "User";
        public const string RouteNumber = "Route #";
    }
}
