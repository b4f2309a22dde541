/*
 * Asks to record a work order's inventory cost, optionally grouping journal items by chart of
 * account.
 */
using OMS.Models.Shared.Base;

namespace OMS.Models.Shared.WorkOrder
{
    public class RecordWorkOrderInventoryCostModel : IdModel
    {
        public bool GroupJournalEntryItemsByChartOfAccount { get; set; }
    }
}
