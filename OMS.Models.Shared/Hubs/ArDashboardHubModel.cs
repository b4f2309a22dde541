/*
 * Hub message for one customer and one change kind. GetKey joins them, so customer 42 with kind 3
 * gives "42-3".
 */
namespace OMS.Models.Shared.Hubs;

public class ArDashboardHubModel
{
	public const string HubName = "ArDashboardHub";

	public long CustomerId { get; set; }

	public ArDashboardChangeKind Kind { get; set; }

	public string GetKey()
	{
		return $"{CustomerId}-{(int)Kind}";
	}
}
