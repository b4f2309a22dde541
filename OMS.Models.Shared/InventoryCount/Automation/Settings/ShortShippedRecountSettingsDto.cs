/*
 * Holds the short-shipped recount program settings for a warehouse: state, run time, sheet
 * grouping, ordering and size, unknown-location policy, assignee, reduced-quantity trigger and
 * backlog window.
 */
using OMS.Shared.Common.Enums.InventoryCount;

namespace OMS.Models.Shared.InventoryCount.Automation.Settings;

public class ShortShippedRecountSettingsDto : IInventoryCountWarehouseProgramSettings
{
    public InventoryCountProgramState State { get; set; }

    public TimeSpan RunTime { get; set; }

    public InventoryCountSheetGrouping SheetGrouping { get; set; }

    public bool OrderCombinedSheetByItemName { get; set; }

    public InventoryCountUnknownLocationPolicy UnknownLocationPolicy { get; set; }

    public int MaxLinesPerSheet { get; set; }

    public long? AssignedUserId { get; set; }

    public bool RaiseOnReducedOrderQuantity { get; set; }

    /// <summary>
    /// Retroactive backlog window, in days.
    /// </summary>
    public int BacklogDays { get; set; } = DefaultBacklogDays;

    /// <summary>
    /// Starting value of BacklogDays, so each new settings object begins with a 30-day backlog.
    /// </summary>
    public const int DefaultBacklogDays = 30;
}
