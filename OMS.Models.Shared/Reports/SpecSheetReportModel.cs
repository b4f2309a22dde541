/*
 * Identifies the order, by id and business object type, that a spec sheet report is for.
 */
using OMS.Shared.Common.Enums;

namespace OMS.Models.Shared.Reports;

public class SpecSheetReportModel
{
	public long? OrderId { get; set; }

	public BusinessObjectType OrderType { get; set; }
}
