using System;

namespace OMS.Models.Shared.InventoryCount.SheetRules
{
    /// <summary>
    /// Runs one sheet rule now.
    /// </summary>
    public class GenerateNowSheetRuleContract
    {
        public Guid InventoryCountSheetRuleId { get; set; }
    }
}
