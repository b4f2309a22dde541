using System.ComponentModel;

namespace OMS.Domain.Models.Customer
{
	/// <summary>
	/// The server's decision on a request to ship an order past a customer's credit hold or
	/// account lock.
	/// </summary>
	public enum CustomerCreditHoldDecision
	{
		/// <summary>
		/// Not approved yet: an approval application (follow-up request) was opened.
		/// </summary>
		[Description("Approval Requested")]
		ApprovalRequested = 0,

		/// <summary>
		/// Nothing needed approval.
		/// </summary>
		[Description("Approved, No Needs")]
		ApprovedNoNeeds = 1,

		/// <summary>
		/// Approved by the user's own permission.
		/// </summary>
		[Description("Approved by Manager Permissions")]
		ApprovedManagerByPermissions = 2,

		/// <summary>
		/// Approved to save; the outstanding balance still has to be paid before shipping.
		/// </summary>
		[Description("Approved, Outstanding Balance")]
		ApprovedOutstandingBalance = 3,

		[Description("Rejected")]
		Rejected = 4,
	}
}
