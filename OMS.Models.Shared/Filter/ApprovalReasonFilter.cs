using OMS.Models.Shared.Base.Filter;

namespace OMS.Models.Shared.Filter;

/// <summary>
/// Filter for the Approval Reasons list and the approval reason dropdowns.
/// </summary>
public class ApprovalReasonFilter : NameFilter
{
	public string Description { get; set; }

	/// <summary>
	/// Restricts the list to reasons flagged for use with sale orders.
	/// </summary>
	public bool UseWithSaleOrder { get; set; }

	/// <summary>
	/// Restricts the list to reasons flagged for use with purchase orders.
	/// </summary>
	public bool UseWithPurchaseOrder { get; set; }
}
