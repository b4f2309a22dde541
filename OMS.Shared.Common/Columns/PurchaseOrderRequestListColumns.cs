/*
 * Holds the table key and column label constants for purchase order requests. Each value is a
 * const string, so switch cases and attributes can use them directly.
 */
namespace OMS.Shared.Common.Columns
{
    public static class PurchaseOrderRequestListColumns
    {

        public const string TableKey = "PurchaseOrderRequests";

        /// <summary>
        /// PORNumber's text spells out "POR Number" instead of using "#".
        /// </summary>
        public const string PORNumber = "POR Number";
        public const string Type = "Type";
        public const string Source = "Source";
        public const string CustomerPO = "Customer PO";
        public const string Date = "Date";
        public const string Vendor = "Vendor";
        public const string ItemName = "Item Name";
        public const string Description = "Description";
        public const string Qty = "Qty";
        public const string Cost = "Cost";
        public const string TotalAmount = "Total Amount";
        public const string IncomingPO = "Incoming PO";
        public const string OrderAmount = "Order Amount";
        public const string Customer = "Customer";
        /// <summary>
        /// "Purchase date" and "Created by" use a lowercase second word, unlike "Total Amount" or
        /// "Order Amount".
        /// </summary>
        public const string PurchaseDate = "Purchase date";
        public const string CreatedBy = "Created by";
        public const string Store = "Store";
        public const string Brand = "Brand";
        public const string Category = "Category";


    }
}
