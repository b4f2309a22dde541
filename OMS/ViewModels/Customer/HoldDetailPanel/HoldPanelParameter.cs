/*
 * Carries the mode, the starting hold state and the customer id between the hold panel and its
 * opener.
 */
namespace OMS.ViewModels.Customer.HoldDetailPanel;

public class HoldPanelParameter
{
	public bool IsView { get; set; }

	public bool? StartValue { get; set; }

	public bool? NeedChangeValue { get; set; }

	public long? CustomerId { get; set; }
}
