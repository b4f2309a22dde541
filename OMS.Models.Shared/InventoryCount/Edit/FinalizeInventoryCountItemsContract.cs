using System.Collections.Generic;

namespace OMS.Models.Shared.InventoryCount.Edit
{
    /// <summary>
    /// Finalizes the chosen rows of one cycle count order.
    /// </summary>
    public class FinalizeInventoryCountItemsContract
    {
        public long InventoryCountOrderId { get; set; }
        public IList<long> InventoryCountOrderItemIds { get; set; }

        /// <summary>
        /// Complete the parent Cycle Count after the selected rows are finalized.
        /// </summary>
        public bool CheckComplete { get; set; }
    }
}
