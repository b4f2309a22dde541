/*
 * Input for setting up an input split of an item's quantity: optional unit and warehouse, the
 * quantity, a view-only flag, and any existing BaseSplitModel entries.
 */
using System.Collections.Generic;

namespace OMS.Domain.Models.InventoryManagement.InitSplitParams
{
    public class InitInputSplitParameter
    {
        public long ItemId { get; set; }
        public long? UnitOfMeasureId { get; set; }
        public decimal Qty { get; set; }
        public long? WarehouseId { get; set; }
        /// <summary>
        /// True only when viewing, not editing element
        /// </summary>
        public bool IsView { get; set; }
        public IEnumerable<BaseSplitModel> SplittedItems { get; set; }
    }
}
