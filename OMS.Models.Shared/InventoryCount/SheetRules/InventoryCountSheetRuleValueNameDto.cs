/*
 * Pairs a sheet rule id with the id and name of one of its values.
 */
using System;

namespace OMS.Models.Shared.InventoryCount.SheetRules
{
    public class InventoryCountSheetRuleValueNameDto
    {
        public Guid InventoryCountSheetRuleId { get; set; }
        public long Id { get; set; }
        public string Name { get; set; }
    }
}
