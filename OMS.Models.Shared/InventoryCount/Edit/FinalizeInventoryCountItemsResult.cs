using System.Collections.Generic;
using System.Linq;

namespace OMS.Models.Shared.InventoryCount.Edit
{
    // Outcome of finalizing a batch of count rows: the finalized rows plus the Id lists partitioning the
    // input Ids that were not finalized by this call.
    //
    // SkippedNotCountedItemIds - input rows not yet counted, so nothing was finalized.
    // AlreadyFinalizedItemIds  - input rows already final.
    // NeedsLocationItemIds     - input rows skipped because they have no location.
    // NotFoundItemIds          - input Id not a row on the count.
    public class FinalizeInventoryCountItemsResult
    {
        /// <summary>
        /// Every list starts empty rather than null, so callers can read Count or call Contains on
        /// a result that finalized nothing.
        /// </summary>
        public FinalizeInventoryCountItemsResult()
        {
            Items = new List<FinalizedInventoryCountItemDto>();
            SkippedNotCountedItemIds = new List<long>();
            AlreadyFinalizedItemIds = new List<long>();
            NeedsLocationItemIds = new List<long>();
            NotFoundItemIds = new List<long>();
        }

        public IList<FinalizedInventoryCountItemDto> Items { get; set; }

        public IList<long> SkippedNotCountedItemIds { get; set; }

        public IList<long> AlreadyFinalizedItemIds { get; set; }

        public IList<long> NeedsLocationItemIds { get; set; }

        public IList<long> NotFoundItemIds { get; set; }

        /// <summary>
        /// Rows whose Id is also in AlreadyFinalizedItemIds are left out, so the two flags below
        /// only reflect rows this call actually finalized.
        /// </summary>
        private IEnumerable<FinalizedInventoryCountItemDto> NewlyFinalized => Items
            .Where(x => !AlreadyFinalizedItemIds.Contains(x.InventoryCountOrderItemId));

        public bool AnyInventoryChangedDuringCount =>
            NewlyFinalized.Any(x => x.InventoryChangedDuringCount);

        /// <summary>
        /// True when a newly finalized row's expected quantity moved during the count but the row
        /// needs no adjustment.
        /// </summary>
        public bool AnyInventoryChangedWithoutAdjustment =>
            NewlyFinalized.Any(x => x.InventoryChangedDuringCount && !x.RequiresAdjustment);

        /// <summary>
        /// Unlike the two flags above, this takes every row in Items, already-final ones included.
        /// </summary>
        public IList<FinalizedInventoryCountItemDto> ItemsRequiringAdjustment =>
            Items.Where(x => x.RequiresAdjustment).ToList();
    }
}
