namespace OMS.Models.Shared.SaleOrder
{
    /// <summary>
    /// Totals of unreserved orders, order items, inventory items and adjustments.
    /// </summary>
    public class NotReservedSaleOrdersTotalInfo
    {
        public long NotReservedOrdersCount { get; set; }
        public long NotReservedOrdersItemsCount { get; set; }
        public long NotReservedInventoryItemsCount { get; set; }
        public long InventoryAdjustmentsCount { get; set; }

        /// <summary>
        /// Progress text of a running bulk resolve, as reported by the server.
        /// </summary>
        public string TotalInfo { get; set; }
    }
}
