using OMS.Shared.Common.Enums;

namespace OMS.ViewModels.InventoryCount.Automation {

    /// <summary>
    /// One location to count even when it holds no stock, shown as a chip.
    /// </summary>
    public class InventoryCountZeroStockChip {
        /// <summary>
        /// Both the id and the type are nullable, so a chip may exist without an identified
        /// location.
        /// </summary>
        public long? InventoryLocationId { get; set; }
        public InventoryLocationType? LocationType { get; set; }
        public string Label { get; set; }
        /// <summary>
        /// Index is set by the caller and is not read anywhere in this class.
        /// </summary>
        public int Index { get; set; }
    }
}
