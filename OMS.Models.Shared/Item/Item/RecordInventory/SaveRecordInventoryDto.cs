namespace OMS.Models.Shared.Item.Item.RecordInventory;

/// <summary>
/// Save request for an inventory count together with the adjustment choice.
/// </summary>
public class SaveRecordInventoryDto
{
    public RecordInventoryLogDto Log { get; set; }
    /// <summary>
    /// Create inventory adjustment even if the new qty is the same as previous (add log that there is no change)
    /// </summary>
    public bool NeedAdjustment { get; set; }
}
