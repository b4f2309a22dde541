/*
 * Asks to prepare counting for one program, warehouse and sheet rule, qualified by a scope and an
 * integer count.
 */
using System;
using OMS.Shared.Common.Enums.InventoryCount;

namespace OMS.Models.Shared.InventoryCount.Automation;

public class InventoryCountPreparationRequest
{
    public InventoryCountProgramType ProgramType { get; set; }
    public long WarehouseId { get; set; }
    public Guid InventoryCountSheetRuleId { get; set; }
    public InventoryCountPreparationScope Scope { get; set; }
    public int Count { get; set; }
}
