/*
 * Deposit state of a received payment, 0 undeposited and 1 deposited, each with display color.
 */
using OMS.Shared.Common.Attributes;
using System.ComponentModel;

namespace OMS.Shared.Common.Enums.Payment
{
	public enum ReceivePaymentDepositStatus
	{
		[StatusColor("#2196F3")]
		[Description("Undeposited")]
		UnDeposited = 0,

		[StatusColor("#4CAF50")]
		[Description("Deposited")]
		Deposited = 1
	}
}
