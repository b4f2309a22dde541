/*
 * Links a sheet rule to one item, location and warehouse that it matched.
 */
using System;

namespace OMS.Models.Shared.InventoryCount.SheetRules
{
    public class InventoryCountSheetRuleMatchDto
    {
        public Guid InventoryCountSheetRuleId { get; set; }
        public long ItemId { get; set; }        
        public long InventoryLocationId { get; set; }        
        public long WarehouseId { get; set; }
    }
}
