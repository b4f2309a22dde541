/*
 * Requests one page of a rule's preview rows from the chosen list, filtered by search text, with
 * Skip and Take as the offset and page size.
 */
using OMS.Shared.Common.Enums.InventoryCount;

namespace OMS.Models.Shared.InventoryCount.SheetRules
{
    public class ScheduledRuleCountPreviewRowsContract
    {
        public System.Guid InventoryCountSheetRuleId { get; set; }
        public CycleCountPreviewList List { get; set; }
        public string Search { get; set; }
        public int Skip { get; set; }
        public int Take { get; set; }
    }
}
