/*
 * Holds the table key and column label constants for the sale order list, which at thirty-six
 * columns is the widest list set here. Field names and texts often differ, so code that matches on
 * text has to go by the value.
 */
namespace OMS.Shared.Common.Columns
{
    public static class SaleOrderListColumns
    {

        public const string TableKey = "SaleOrders";

        public const string Customer = "Customer";
        public const string Store = "Store";
        public const string SalesRep = "Sales Rep";
        public const string AlternativeRep = "Alternative Rep";
        public const string CreateDate = "Create Date";
        public const string OrderDate = "Order Date";
        public const string Aging = "Aging";
        /// <summary>
        /// ShipDate holds "Requested Ship Date", the same text that InvoiceListColumns uses for
        /// RequestedShipDate.
        /// </summary>
        public const string ShipDate = "Requested Ship Date";
        public const string CancelDate = "Cancel Date";
        public const string OrderNumber = "Order #";
        public const string CustomerPoNumber = "Customer PO #";
        public const string OrderStatus = "Order Status";
        public const string Note = "Memo";
        public const string InventoryStatus = "Inventory Status";
        public const string AccountStatus = "Account Status";
        /// <summary>
        /// Order holds "Purchase Order #", the reverse of the Order field in
        /// PurchaseOrderListColumns.
        /// </summary>
        public const string Order = "Purchase Order #";
        public const string ExpectedFromPo = "Expected From PO";
        /// <summary>
        /// Amount's text is "Sale Order Amount", and no constant in this class has the text
        /// "Amount" alone, so a search for that text finds nothing here.
        /// </summary>
        public const string Amount = "Sale Order Amount";
        public const string EstimateProcessedAmount = "Amount processed";
        public const string EstimateNotProcessedAmount = "Balance to be Processed";
        /// <summary>
        /// BalanceToShip capitalizes "Ship", unlike InvoiceListColumns.BalanceToShip.
        /// </summary>
        public const string BalanceToShip = "Balance to Ship";
        public const string ShippedInvoiced = "Shipped & Invoiced";
        public const string TaxAmount = "Tax Amount";
        public const string Payment = "Payment";
        public const string PaymentTerm = "Payment Term";
        public const string OpenBalance = "Open Balance";
        public const string DepositDue = "Deposit Due";
        public const string Zone = "Zone";
        public const string ShipOrderStatus = "Ship Order Status";
        public const string CreatedBy = "Created By";
        public const string AssignedTo = "Assigned To";
        public const string Brand = "Brand";
        public const string Category = "Category";
        /// <summary>
        /// Label holds "Tag", while RequestLabel keeps the word Label in its text.
        /// </summary>
        public const string Label = "Tag";
        public const string RequestLabel = "Request Label";
        public const string UnreadCommunications = "Unread Communications";
    }
}
