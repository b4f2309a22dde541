/*
 * Defines the header texts for the bill list grid and its TableKey. Values are literal display
 * text with abbreviations, such as "Bill #" for BillNumber and "SLT #" for
 * ContainerLoadTrackingNumber.
 */
namespace OMS.Shared.Common.Columns
{
    public class BillListColumns
    {
        /// <summary>
        /// Identifies the table as a whole and is separate from every column text below.
        /// </summary>
        public const string TableKey = "BillListColumns";

        public const string Vendor = "Vendor";
        public const string ReferenceNumber = "Reference Number";
        public const string Memo = "Memo";
        public const string BillNumber = "Bill #";
        public const string BillDate = "Bill Date";
        public const string DueDate = "Due Date";
        public const string PaymentTerm = "Payment Term";
        public const string DiscountDate = "Discount Date";
        public const string UsedDiscount = "Used Discount";
        public const string AvailableDiscount = "Available Discount";
        public const string Amount = "Amount";
        public const string Payment = "Payment";
        public const string OpenBalance = "Open Balance";
        public const string Status = "Status";
        public const string Brand = "Brand";
        public const string Category = "Category";
        public const string PurchaseOrderNumber = "Purchase Order #";
        public const string Store = "Store";
        public const string Booking = "Booking #";
        public const string ContainerNumber = "Container #";
        public const string ContainerLoadTrackingNumber = "SLT #";

        /// <summary>
        /// Its text, "Item Columns", names a set of columns rather than one bill field like the
        /// entries above.
        /// </summary>
        public const string ItemColumns = "Item Columns";
    }
}
