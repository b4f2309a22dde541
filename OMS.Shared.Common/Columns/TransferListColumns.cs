/*
 * Constant header texts for the transfer list grid. They cover transfer number and date, item and
 * quantities, pallet, source and destination stores and stock, type, reference, status and source,
 * linked customer, vendor, sale and work order, creator and receive status.
 */
namespace OMS.Shared.Common.Columns 
{
    public class TransferListColumns
    {
        /// <summary>
        /// Key under which the transfer list grid reads and writes its own stored layout.
        /// </summary>
        public const string TableKey = "TransferListColumns";
        public const string TransferNumber = "Transfer #";
        public const string Date = "Date";
        public const string ItemName = "Item Name";
        public const string Description = "Description";
        public const string Qty = "Qty";
        /// <summary>
        /// The field Total holds "Total Qty", a quantity, while Qty holds "Qty"; they are two
        /// separate columns.
        /// </summary>
        public const string Total = "Total Qty";
        public const string PalletNumber = "Pallet #";
        public const string StoreFrom = "Store From";
        public const string StoreTo = "Store To";
        public const string FromStock = "From Stock";
        public const string ToStock = "To Stock";
        public const string Type = "Type";
        public const string ReferenceNumber = "Reference #";
        public const string Status = "Status";
        public const string Source = "Source";
        public const string Customer = "Customer";
        public const string Vendor = "Vendor";
        public const string CreatedBy = "Created By";
        public const string ReceiveStatus = "Receive Status";
        /// <summary>
        /// SaleOrderNumber and WorkOrderNumber use short texts, "SO #" and "WO #".
        /// </summary>
        public const string SaleOrderNumber = "SO #";
        public const string WorkOrderNumber = "WO #";
    }
}
