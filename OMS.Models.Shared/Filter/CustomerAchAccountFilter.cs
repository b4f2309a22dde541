/*
 * Filter for customer ACH accounts with an optional customer id.
 */
using OMS.Models.Shared.Base.Filter;

namespace OMS.Models.Shared.Filter;

public class CustomerAchAccountFilter : BaseFilter
{
	public long? CustomerId { get; set; }
}
