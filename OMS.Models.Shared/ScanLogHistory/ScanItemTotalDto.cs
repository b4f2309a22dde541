namespace OMS.Models.Shared.ScanLogHistory;

/// <summary>
/// Per-item sum of the scanned values.
/// </summary>
public class ScanItemTotalDto
{
	public long ItemId { get; set; }

	/// <summary>
	/// Sum of scanned values, not total!
	/// </summary>
	public decimal TotalUnits { get; set; }
}
