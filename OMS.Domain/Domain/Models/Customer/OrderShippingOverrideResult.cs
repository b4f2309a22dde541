using System;

namespace OMS.Domain.Models.Customer
{
	/// <summary>
	/// The answer to an order's shipping override request: the decision and, when an approval
	/// application was opened for it, the id of that follow-up request.
	/// </summary>
	public class OrderShippingOverrideResult
	{
		public CustomerCreditHoldDecision Decision { get; set; }

		public Guid? FollowUpRequestId { get; set; }

		public string Message { get; set; }
	}
}
