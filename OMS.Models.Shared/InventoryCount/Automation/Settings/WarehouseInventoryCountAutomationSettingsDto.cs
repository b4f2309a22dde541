/*
 * Groups one warehouse's count automation settings: the short-shipped recount and rotating cycle
 * count programs, their last run times and the short-shipped backlog cutoff.
 */
using OMS.Models.Shared.Base;
using OMS.Shared.Common.Attributes;

namespace OMS.Models.Shared.InventoryCount.Automation.Settings;

public class WarehouseInventoryCountAutomationSettingsDto : BaseUidDto
{
    /// <summary>
    /// Both program settings are created here, so neither is null on a new object and BacklogDays
    /// starts at 30.
    /// </summary>
    public WarehouseInventoryCountAutomationSettingsDto()
    {
        ShortShippedRecounts = new ShortShippedRecountSettingsDto();
        CycleCounts = new RotatingCycleCountSettingsDto();
    }

    public long WarehouseId { get; set; }

    public string WarehouseName { get; set; }

    [SkipUtcConversion]
    public DateTime? ShortShippedLastRunAt { get; set; }

    [SkipUtcConversion]
    public DateTime? CycleCountLastRunAt { get; set; }

    public DateTime? ShortShippedBacklogCutoffAt { get; set; }

    public ShortShippedRecountSettingsDto ShortShippedRecounts { get; set; }

    public RotatingCycleCountSettingsDto CycleCounts { get; set; }
}
