/*
 * Here the warehouse id is required, not nullable.
 */
using System;

namespace OMS.Models.Shared.InventoryCount.SheetRules
{
    public class ScheduledRuleCountQuery
    {
        public long WarehouseId { get; set; }
        public Guid InventoryCountSheetRuleId { get; set; }
    }
}
