/*
 * Name-based filter for one customer's addresses, optionally limited to one address type.
 */
using OMS.Models.Shared.Base.Filter;
using OMS.Shared.Common.Enums;

namespace OMS.Models.Shared.Filter;

public class CustomerAddressFilter : NameFilter
{
	public long CustomerId { get; set; }

	public AddressType? Type { get; set; }
}
