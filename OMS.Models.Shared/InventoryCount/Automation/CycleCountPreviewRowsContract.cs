using OMS.Models.Shared.InventoryCount.Automation.Settings;
using OMS.Shared.Common.Enums.InventoryCount;

namespace OMS.Models.Shared.InventoryCount.Automation;

// Paging/search/sort contract for the preview grid's KendoDataLoader callback (IMPL-NOTES.md M-2).
// List lets the toolbar's eye button switch the same callback between the whole selection
// set and just the not-yet-being-counted subset (SELECTION-PREVIEW-LIST.md §2).
public class CycleCountPreviewRowsContract
{
    public long WarehouseId { get; set; }
    public RotatingCycleCountSettingsDto Settings { get; set; }
    public CycleCountPreviewList List { get; set; }
    public string Search { get; set; }
    /// <summary>
    /// Skip and Take page the result; Search narrows it first.
    /// </summary>
    public int Skip { get; set; }
    public int Take { get; set; }
}
