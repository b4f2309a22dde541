namespace OMS.Models.Shared.InventoryCount.Automation;

// One open count's (ItemId, LocationId) row, read-only - see GetOpenCountRowsAsync.
public class InventoryCountOpenCountRowDto
{
    /// <summary>
    /// LocationId is null for an open row with no bin.
    /// </summary>
    public long ItemId { get; set; }
    public long? LocationId { get; set; }
    public string OpenCountNumber { get; set; }
}
