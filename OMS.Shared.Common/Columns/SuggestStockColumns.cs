/*
 * Holds the table key and column labels for the stock suggestion table. The columns cover costs,
 * stock levels, sales over day ranges, forecast and suggested order quantities, and figures for a
 * preferred store.
 */
namespace OMS.Shared.Common.Columns
{
    public static class SuggestStockColumns
    {

        public const string TableKey = "SuggestStock";

        public const string Name = "Name";
        public const string MPNumber = "MP#";
        public const string Description = "Description";
        public const string Price = "Price";
        public const string LastCost = "Last Cost";
        public const string ListCost = "List Cost";
        public const string SafetyStock = "Safety Stock";
        public const string Available = "Available";
        public const string Allocated = "Allocated";
        public const string NotReserved = "Not Reserved";
        public const string Requested = "Requested";
        /// <summary>
        /// Incoming holds "Incoming PO", the same text as ItemsColumns.IncomingPo.
        /// </summary>
        public const string Incoming = "Incoming PO";
        public const string SLT = "SLT";
        /// <summary>
        /// Four sold-period labels cover the last 30 days, 31 to 60, 61 to 90, and over 90 days.
        /// Their capitalization varies from one to the next, so match them exactly.
        /// </summary>
        public const string SoldLast30Days = "Sold last 30 Days";
        public const string SoldLast3160Days = "Sold last 31-60 days";
        public const string SoldLast6190Days = "Sold Last 61-90 days";
        public const string SoldOver90Days = "Sold Over 90 Days";
        public const string Sold = "Sold";
        public const string Forecast = "Forecast";
        public const string Suggest = "Suggest";
        public const string OrderQty = "Order Qty";
        /// <summary>
        /// Five labels share the suffix "(Preffered Store From)" with this exact spelling.
        /// </summary>
        public const string SoldPrefferedStoreFrom = "Sold (Preffered Store From)";
        public const string AvailablePrefferedStoreFrom = "Available (Preffered Store From)";
        public const string IncomingPrefferedStoreFrom = "Incoming (Preffered Store From)";
        public const string RequestedPrefferedStoreFrom = "Requested (Preffered Store From)";
        public const string SLTPrefferedStoreFrom = "SLT (Preffered Store From)";
        public const string VendorStock = "Vendor Stock";
        public const string PoReq = "PO Req";
    }
}
