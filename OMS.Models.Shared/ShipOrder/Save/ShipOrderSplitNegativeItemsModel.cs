/*
 * Two flags that control whole-quantity allocation and line splitting for negative items.
 */
namespace OMS.Models.Shared.ShipOrder.Save
{
    public class ShipOrderSplitNegativeItemsModel
    {
        public bool AllocateTheWholeItemQty { get; set; }
        public bool SplitLinesForPartialNegative { get; set; }
    }
}
