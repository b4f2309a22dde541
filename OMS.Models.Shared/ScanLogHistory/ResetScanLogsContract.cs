/*
 * Identifies one order, by id and business object type, whose scan logs are reset.
 */
using OMS.Shared.Common.Enums;

namespace OMS.Models.Shared.ScanLogHistory;

public class ResetScanLogsContract
{
	public long OrderId { get; set; }
	
	public BusinessObjectType OrderType { get; set; }
}
