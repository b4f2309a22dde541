/*
 * Pairs a current serial number with a new one to put in its place.
 */
namespace OMS.Models.Shared.ScanLogHistory;

public class ReplaceSerialNumberDto
{
	public string SerialNumber { get; set; }

	public string NewSerialNumber { get; set; }
}
