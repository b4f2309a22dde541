using System;
using System.Collections.Generic;
using OMS.Shared.Common.Enums.InventoryCount;

namespace OMS.Models.Shared.InventoryCount.Automation;

public class InventoryCountPreparationPlanDto
{
    /// <summary>
    /// Occurrences starts empty; a plan returned with only Message set keeps an empty list rather
    /// than null.
    /// </summary>
    public InventoryCountPreparationPlanDto()
    {
        Occurrences = new List<InventoryCountPlannedOccurrenceDto>();
    }

    public InventoryCountProgramType ProgramType { get; set; }
    public long WarehouseId { get; set; }

    // the rule this plan belongs to, so the confirmation modal's "you still have N days planned" copy
    // already names the right rule - SELECTION-PREVIEW-LIST.md section 5.2.
    public Guid InventoryCountSheetRuleId { get; set; }

    public IList<InventoryCountPlannedOccurrenceDto> Occurrences { get; set; }

    // When the plan is shown without Occurrences populated - carries the guidance text a caller re-shows
    // regardless, so the left summary panel doesn't blank out while the user is still typing.
    public string Message { get; set; }
}
