/*
 * Hub request keyed by report name. GetKey returns an empty string when the name is null.
 */
namespace OMS.Models.Shared.Hubs;

public class ReportCheckerGenerateDayByDayRequestHubModel
{
	public string ReportName { get; set; }

	public string GetKey()
	{
		return ReportName ?? "";
	}
}
