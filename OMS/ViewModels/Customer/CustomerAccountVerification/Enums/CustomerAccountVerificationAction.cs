/*
 * Customer account verification actions; each value carries matching Name and Description
 * attributes used as display text.
 */
using System.ComponentModel;
using OMS.Shared.Common.Attributes;

namespace OMS.ViewModels.Customer.CustomerAccountVerification.Enums
{
	public enum CustomerAccountVerificationAction
	{
		/// <summary>
		/// None is 0, the enum's default value.
		/// </summary>
		[Name("None")]
		[Description("None")]
		None = 0,

		[Name("Take deposit payment")]
		[Description("Take deposit payment")]
		TakeDepositPayment = 1,

		[Name("Approval requested")]
		[Description("Approval requested")]
		ApprovalRequested = 2,

		[Name("Approval decided")]
		[Description("Approval decided")]
		ApprovalDecided = 3,
	}
}
