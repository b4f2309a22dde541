/*
 * Reports the result of finalizing one inventory count row: the expected quantity at three points,
 * the counted quantity, the final difference and any adjustment, plus two flags derived from them.
 */
namespace OMS.Models.Shared.InventoryCount.Edit
{
    public class FinalizedInventoryCountItemDto
    {
        public long InventoryCountOrderItemId { get; set; }
        public long? ItemId { get; set; }
        public long? LocationId { get; set; }
        public long? PalletId { get; set; }
        public decimal? ExpectedWhenCreated { get; set; }
        public decimal? CurrentExpected { get; set; }
        public decimal? FinalExpectedUsed { get; set; }
        public decimal? CountedQty { get; set; }
        public decimal? FinalDifference { get; set; }
        public long? InventoryAdjustmentId { get; set; }

        /// <summary>
        /// True only when both values exist and differ. For example, 10 when created and 8 used at
        /// the end gives true; a missing value gives false.
        /// </summary>
        public bool InventoryChangedDuringCount =>
            ExpectedWhenCreated.HasValue && FinalExpectedUsed.HasValue && ExpectedWhenCreated != FinalExpectedUsed;

        /// <summary>
        /// A difference of -2 with no adjustment id gives true; a set InventoryAdjustmentId, or a
        /// zero or null difference, gives false.
        /// </summary>
        public bool RequiresAdjustment => FinalDifference.HasValue && FinalDifference.Value != 0 && !InventoryAdjustmentId.HasValue;
    }
}
