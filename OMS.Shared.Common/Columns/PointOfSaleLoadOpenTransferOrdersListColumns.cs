/*
 * Holds the table key and column label constants for the open transfer order list. The key text
 * equals the class name, including its Columns suffix.
 */
namespace OMS.Shared.Common.Columns
{
    public static class PointOfSaleLoadOpenTransferOrdersListColumns
    {

        public const string TableKey = "PointOfSaleLoadOpenTransferOrdersListColumns";

        public const string OrderNumber = "Order Number";
        public const string Customers = "Customers";
        /// <summary>
        /// The field name SourceOrders is plural, but its label is the singular "SO #".
        /// </summary>
        public const string SourceOrders = "SO #";
        public const string StoreFrom = "Store From";
        public const string StoreTo = "Store To";
        public const string Total = "Total";
        public const string Status = "Status";
        public const string Ship = "Ship";
        public const string Receive = "Receive";
        public const string Print = "Print";
    }
}
