/*
 * Holds constants for the item receipt list table. TableKey holds "ItemReceiptEdit", so the key
 * text, not the class name, is what identifies the table.
 */
namespace OMS.Shared.Common.Columns
{
    public static class ItemReceiptListColumns
    {

        public const string TableKey = "ItemReceiptEdit";

        /// <summary>
        /// Number's text is just "Number", unlike the "#"-suffixed labels that follow it.
        /// </summary>
        public const string Number = "Number";
        public const string Vendor = "Vendor";
        public const string ReferenceNumber = "Reference #";
        public const string ContainerNumber = "Container #";
        public const string Date = "Date";
        public const string DeliveryDate = "Delivery Date";
        public const string TruckingInfo = "Trucking Info";
        public const string Store = "Store";
        public const string Status = "Status";
        public const string Total = "Total";
        public const string Brand = "Brand";
        public const string Category = "Category";
        public const string PurchaseOrderNumber = "Purchase Order #";
        public const string VendorPoNumber = "Vendor PO #";
        public const string ShipOrderNumber = "Ship Order #";
        public const string ItemColumns = "Item Columns";
    }
}
