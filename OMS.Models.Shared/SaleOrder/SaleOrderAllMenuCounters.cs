/*
 * Groups four counter sets: one for the top menu, and one each for the order-status,
 * inventory-status and account-status side menus.
 */
namespace OMS.Models.Shared.SaleOrder
{
    public class SaleOrderAllMenuCounters
    {
        public SaleOrderCounters TopMenuCounters { get; set; }
        public SaleOrderCounters LeftOrderStatusMenuCounters { get; set; }
        public SaleOrderCounters LeftInventoryStatusMenuCounters { get; set; }
        public SaleOrderCounters LeftAccountStatusMenuCounters { get; set; }
    }
}
