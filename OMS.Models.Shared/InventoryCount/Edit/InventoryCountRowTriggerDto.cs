using OMS.Shared.Common.Enums.Item;

namespace OMS.Models.Shared.InventoryCount.Edit
{
    // Why a count-schedule row was created - read-only reconcile assistance for
    // 'why this item was added', distinct from the Manage tab's 'Change due to transfer'. Stamped
    // from the item request that triggered the row
    public class InventoryCountRowTriggerDto
    {
        public InventoryCountRequestReason Reason { get; set; }

        // the bin the trigger was recorded at
        public string LocationName { get; set; }

        // a request trigger's blocked-at-pick figures - both null unless the request actually recorded them
        public decimal? PickedQty { get; set; }
        public decimal? RecordedQtyAtPick { get; set; }
        public decimal? ChangeQty { get; set; }
        /// <summary>
        /// True only when both pick figures are present; ChangeQty plays no part in it.
        /// </summary>
        public bool HasPickFigures => PickedQty.HasValue && RecordedQtyAtPick.HasValue;
    }
}
