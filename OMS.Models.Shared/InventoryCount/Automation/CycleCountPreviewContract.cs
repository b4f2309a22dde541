using OMS.Models.Shared.InventoryCount.Automation.Settings;

namespace OMS.Models.Shared.InventoryCount.Automation;

/// <summary>
/// The preview uses the settings passed in, not the ones stored for the warehouse, so staff can
/// preview before saving.
/// </summary>
public class CycleCountPreviewContract
{
    public long WarehouseId { get; set; }

    // Rotating settings, never the rule's own strategy enum
    public RotatingCycleCountSettingsDto Settings { get; set; }
}
