/*
 * Carries the result of the merge items panel as pairs of a merged result and a list of count
 * order item DTOs, plus save, approve and save-and-continue flags.
 */
using System.Collections.Generic;
using OMS.Models.Shared.InventoryCount.Edit;

namespace OMS.Domain.Models.InventoryCount
{
    public class InventoryCountOrderMergeItemsPanelModel
    {
        public List<KeyValuePair<InventoryCountOrderMergeItemsPanelResultModel, IList<InventoryCountOrderItemDto>>> Items { get; set; }
        public bool NeedSave { get; set; }
        public bool Approve { get; set; }
        public bool IsSaveAndContinue { get; set; }
    }
}
