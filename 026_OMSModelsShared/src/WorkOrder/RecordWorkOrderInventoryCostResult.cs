using System.Collections.Generic;

namespace OMS.Models.Shared.WorkOrder
{
    /// <summary>
    /// Journal entry lines produced when recording work order inventory cost; may be null.
    /// </summary>
    public class RecordWorkOrderInventoryCostResult
    {
        public IList<WorkOrderJournalEntryItemDto>? JournalEntryItems { get; set; }  
    }
}
