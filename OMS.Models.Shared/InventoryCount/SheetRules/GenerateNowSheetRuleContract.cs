using System;

namespace OMS.Models.Shared.InventoryCount.SheetRules
{
    /// <summary>
    /// Runs one sheet rule now.
    /// </summary>
    public class GenerateNowSheetRuleContract
    {
        public Guid InventoryCountSheetRuleId { get; set; }

        /// <summary>
        /// The warehouse the counts are made in; null for the rule's own.
        /// </summary>
        public long? WarehouseId { get; set; }
    }
}
