/*
 * One incoming purchase order choice, with a display label built from its number and expected
 * date.
 */
namespace OMS.Models.Shared.Crm.Inventory;

public class IncomingPoOptionDto
{
	public long PoId { get; set; }

	public string PoNumber { get; set; }

	public string VendorName { get; set; }

	public DateTime? ExpectedDate { get; set; }

	/// <summary>
	/// A missing date shows "No Expected Date" after the number; otherwise the date is formatted as
	/// month/day/year.
	/// </summary>
	public string Display => ExpectedDate == null
		? $"{PoNumber} — No Expected Date"
		: $"{PoNumber} — {ExpectedDate.Value:MM/dd/yyyy}";
}
