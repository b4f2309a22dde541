using System.Collections.Generic;

namespace OMS.Models.Shared.WorkOrder
{
    /// <summary>
    /// Journal entry lines produced when recording work order inventory cost; may be null.
    /// </summary>
    public class RecordWorkOrderInventoryCostResult
    {
        public IList<WorkOrderJournalEntryItemDto>? JournalEntryItems { get; set; }  

        // Read by the work order editor: whether the cost was recorded (a failed call throws, so
        // an answer counts as recorded unless it says otherwise), why not, and whether the item's
        // cost was missing.
        public bool Success { get; set; } = true;

        public string? ErrorMessage { get; set; }

        public bool ItemCostWasNotFound { get; set; }

        /// <summary>
        /// The message to show for the result (the error when it failed).
        /// </summary>
        public string GetMessage() => ErrorMessage ?? string.Empty;
    }
}
