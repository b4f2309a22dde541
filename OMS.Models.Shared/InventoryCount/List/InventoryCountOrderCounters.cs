/*
 * Holds per-state totals of inventory count orders for a list view.
 */
namespace OMS.Models.Shared.InventoryCount.List
{
    public class InventoryCountOrderCounters
    {
        public int InProcess { get; set; }
        public int Counted { get; set; }
        public int Completed { get; set; }
    }
}
