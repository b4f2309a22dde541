/*
 * Name-based filter for refundable payments, optionally narrowed to one customer credit.
 */
using OMS.Models.Shared.Base.Filter;

namespace OMS.Models.Shared.Filter;

public class AvailableToRefundPaymentFilter : NameFilter
{
	public long? CustomerCreditId { get; set; }
}
