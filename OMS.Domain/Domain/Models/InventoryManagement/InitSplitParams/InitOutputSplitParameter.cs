/*
 * Input for setting up an output split: a source type with an optional source id, the item,
 * warehouse and quantity, a view-only flag, existing split entries, and inventory locations on
 * offer.
 */
using OMS.Domain.Enums;
using OMS.Models.Shared.InventoryLocation;
using System.Collections.Generic;

namespace OMS.Domain.Models.InventoryManagement.InitSplitParams
{
    public class InitOutputSplitParameter
    {
        public OutputSplitSourceType OutputSplitSourceType { get; set; }
        public long? SourceId { get; set; }
        public long ItemId { get; set; }
        public long? WarehouseId { get; set; }
        public decimal Qty { get; set; }
        /// <summary>
        /// True only when viewing, not editing element
        /// </summary>
        public bool IsView { get; set; }
        public IEnumerable<BaseSplitModel> SplittedItems { get; set; }
        /// <summary>
        /// Location DTOs that can be picked from, kept apart from the entries already split.
        /// </summary>
        public IEnumerable<InventoryLocationDto> AvailableItems { get; set; }
    }
}
