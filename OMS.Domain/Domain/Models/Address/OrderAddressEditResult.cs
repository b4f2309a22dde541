/*
 * Returns the edited address and, when one applies, the customer address id.
 */
using OMS.Shared.Common.Models.Address;

namespace OMS.Domain.Models.Address;

public class OrderAddressEditResult
{
	public IDefaultOrderAddress Address { get; set; }

	public long? CustomerAddressId { get; set; }
}
